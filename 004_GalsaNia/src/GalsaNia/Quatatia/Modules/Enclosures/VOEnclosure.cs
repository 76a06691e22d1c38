/*
 * Per-enclosure record: TemplateId is enclosure_id converted to a string, Locked backs the unlock
 * state, and extension_ids lists the extensions whose absence puts the enclosure in shadow.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Enclosures {
	
	public class VOEnclosure : VOParkObject
	{
		public MongoId enclosure_id  { get; set; }
		
		public List<string> extension_ids;
		
		#region implemented abstract members of VOGameEntity
		public override string TemplateId { get { return (string)enclosure_id; } }
		#endregion

		public int Space {get; set;}

		public bool Locked {get; set;}
	}
}
