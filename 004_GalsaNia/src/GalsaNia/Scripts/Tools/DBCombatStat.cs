/*
 * One combat stat in JSON: a StatType under "type" and its integer "value".
 */
using System;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using Newtonsoft.Json;

namespace GalsaNia.Scripts.Tools {
    [Serializable]
    public class DBCombatStat {
        [JsonProperty("type")]
        public StatType Type;

        [JsonProperty("value")]
        public int Value;
    }
}
