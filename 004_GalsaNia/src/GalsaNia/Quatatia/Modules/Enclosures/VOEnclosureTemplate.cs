/*
 * Shared enclosure definition; when Price is null, the factory adds no unlock module or pin.
 */
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Enclosures {
	[System.Serializable]
	public class VOEnclosureTemplate : VOParkObjectTemplate 
	{
		public int Space {get; set;}
		public IBasePrice Price {get; set;}
		public bool Repair {get; set;}
	}
}
