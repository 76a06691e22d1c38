/*
 * Trigger action that, when executed, adds Amount units of LootId to the loot table LootTableId
 * through the ILootManager service; the global action parameters are not used, and the table id
 * must match a current loot table.
 */
using GalsaNia.WonderlandEditor;
using System.ComponentModel;
using Newtonsoft.Json;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [System.Serializable]
    public class AddLootAction : VOAction
    {
        [JsonProperty("loot_table_id")]
        [ExcelField("loot_table", "identifier")]
        [TypeConverter(typeof(ExcelFieldConverter))]
        public string LootTableId { get; set; }

        [TypeConverter(typeof(ExcelFieldConverter))]
        [JsonProperty("loot_id")]
        [ExcelField("products", "identifier")]
        public string LootId { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        public override void Execute(System.Collections.Generic.Dictionary<GlobalActionParam, object> globalActionParams)
        {
            ServiceLocator.Instance.GetService<Loot.ILootManager>().AddLootToTable(LootTableId, LootId, Amount);
        }
    }
}
