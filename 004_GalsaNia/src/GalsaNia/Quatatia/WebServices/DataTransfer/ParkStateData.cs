/*
 * Class with no members apart from a parameterless constructor.
 */
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Buildings;
using GalsaNia.Quatatia.Modules.Enclosures;

namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	public class ParkStateData
	{
		public ParkStateData()
		{
		}
        
	}
}
