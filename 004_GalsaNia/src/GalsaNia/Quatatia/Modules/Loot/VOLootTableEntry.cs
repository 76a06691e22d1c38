/*
 * One level step of a loot table template, holding the product templates that apply from Level
 * upward once that entry is selected.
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
    public class VOLootTableEntry
    {
        public int Level { get; set; }

        [JsonProperty("product_infos")]
        public List<VOLootTemplate> LootInfos { get; set; }
    }
}
