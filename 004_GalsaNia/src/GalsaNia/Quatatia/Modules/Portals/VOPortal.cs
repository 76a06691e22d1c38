/*
 * Portal data record. TemplateId is the string form of portal_id, and Open stores the open state.
 */
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Portals {
	public class VOPortal : VOParkObject {
		public MongoId portal_id { get; set; }

		public override string TemplateId {
			get { return (string)portal_id; }
		}

		public bool Open { get; set; }
	}
}
