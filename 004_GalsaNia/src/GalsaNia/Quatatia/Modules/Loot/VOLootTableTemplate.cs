/*
 * Template for one loot table, identified by its Mongo id, with entries per level from which
 * LootManager picks the one matching a level.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Loot
{
        [Serializable]
    public class VOLootTableTemplate {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        public List<VOLootTableEntry> Loot { get; set; }
    }
}
