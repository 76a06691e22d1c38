/*
 * Serializable pairing of a loot table id with a Chance value; Chance has no JsonProperty, so it
 * uses its own name in JSON.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System;

namespace GalsaNia.Quatatia.Modules.Loot
{
    [Serializable]
    [JsonObject]
    public class VOLootSlot
    {
        [JsonProperty("loot_table_id")]
        public string LootTableId { get; set; }
        public float Chance { get; set; }

    }
}
