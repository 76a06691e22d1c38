/*
 * Stored record of a barricade: its template id, its lock flag and the extension ids that decide
 * whether it lies in shadow.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Barricades
{
	public class VOBarricade : VOParkObject
    {
        public MongoId template_id { get; set; }

        public bool Locked = false;

        public List<string> extension_ids;

        public override string TemplateId
        {
            get
            {
                return (string)template_id;
            }
        }
    }
}
