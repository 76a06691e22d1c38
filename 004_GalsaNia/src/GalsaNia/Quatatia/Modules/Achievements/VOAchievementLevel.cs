/*
 * Deserialized definition of one achievement level, holding the conditions to meet and the actions
 * that go with it. HasCustomTitle, Title and Description are marked JsonIgnore, so they are never
 * read from or written to JSON and have to be filled in by code after loading.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;

namespace GalsaNia.Quatatia.Modules.Achievements
{
    [System.Serializable]
    public class VOAchievementLevel
    {
        public VOAchievementLevel()
        {
        }

        [JsonProperty("_id")]
        public MongoId          Id                  { get; set; }
        [JsonProperty("conditions")]
        public List<VOCondition> Conditions          { get; set; }
        [JsonProperty("actions")]
        public List<VOAction> Actions              { get; set; }

        [JsonIgnore]
        public bool     HasCustomTitle      { get; set; }
        [JsonIgnore]
        public string   Title               { get; set; }
        [JsonIgnore]
        public string   Description         { get; set; }
    }
}
