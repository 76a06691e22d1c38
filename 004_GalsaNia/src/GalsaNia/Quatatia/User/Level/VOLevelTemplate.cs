/*
 * JSON-mapped definition of one player level: its Mongo id, the XP needed for it, the default,
 * premium and energy rewards granted, and the product entries. Snake_case JSON keys map onto the
 * PascalCase properties.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.User.Level
{
    [Serializable]
    public class VOLevelTemplate
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }

        public int Level { get; set; }

        [JsonProperty("needed_xp")]
        public long NeededXp { get; set; }

        [JsonProperty("granted_default")]
        public int DefaultReward { get; set; }

        [JsonProperty("granted_premium")]
        public int PremiumReward { get; set; }

        [JsonProperty("granted_energy")]
        public int EnergyReward { get; set; }

        public List<VOProductEntry> Products { get; set; }
    }
}
