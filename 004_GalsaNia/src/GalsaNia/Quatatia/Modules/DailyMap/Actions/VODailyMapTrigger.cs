/*
 * Daily-map trigger record read from JSON. It holds an _id, its conditions and its actions, and
 * each action is deserialized through the type-based converter.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.DailyMap.Actions
{
    public   class VODailyMapTrigger
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }

        [JsonProperty("conditions")]
        public VOCondition[] Conditions { get; set; }

        [JsonProperty("actions")]
        public VODailyMapAction[] Actions { get; set; }
    }
}
