/*
 * State of one placed fishing spot: its template id, cooldown time and catchables. The TemplateId
 * override returns fishing_spot_id, so template lookups go by that id.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Fishing
{
    public class VOFishingSpot : VOParkObject
    {
        public MongoId fishing_spot_id { get; set; }
        [JsonProperty("cooldown_time")]
        public EpochTime CooldownTime { get; set; }
        public List<VOCatchable> Catchables { get; set; }

        public override string TemplateId
        {
            get { return fishing_spot_id; }
        }
    }
}
