/*
 * Production settings for an animal template, filled from JSON. Duration has no JsonProperty, so
 * it binds by its own name, which Newtonsoft matches case-insensitively.
 */
using System;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Animals.Production
{
    [Serializable]
    public class VOAnimalProduction
    {
        public VOAnimalProduction()
        {
        }

        public int Duration { get; set; }

        [JsonProperty("needed_product")]
        public string NeededProduct { get; set;}

        [JsonProperty("needed_product_amount")]
        public int NeededProductAmount { get; set;}

        [JsonProperty("loot_table_id")]
        public string LootTableId { get; set; }

        [JsonProperty("finish_xp")]
        public int FinishXp { get; set; }
    }
}
