/*
 * A live loot table: its Loot dictionary maps loot ids to remaining counts, which LootManager uses
 * as roll weights and spends on drops.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Loot
{
    public class VOLootTable
    {
        [JsonProperty("loot_table_id")]
        public string LootTableId { get; set; }
        public int Level { get; set; }

        public Dictionary<string, int> Loot { get; set; }
    }
}
