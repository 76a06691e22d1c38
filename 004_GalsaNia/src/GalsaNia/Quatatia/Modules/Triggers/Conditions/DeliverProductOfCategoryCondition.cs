/*
 * Declares two delivery conditions that add nothing to DeliverCondition. ConditionGenerator pairs
 * each one with a generatable config type that holds a product category, a max amount and a hidden
 * calc_start_count flag. The loot-table variant also names a loot table.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;
using GalsaNia.Core.Service;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class DeliverProductOfCategoryCondition : DeliverCondition
    {
	    public DeliverProductOfCategoryCondition()
	    {}
    }

    /// <summary>
    /// The attribute links this config type to the condition type it produces.
    /// </summary>
    [ConditionGenerator(typeof(DeliverProductOfCategoryCondition))]
    public class GeneratableDeliverProductOfCategoryCondition : VOGeneratableCondition
    {
    	public GeneratableDeliverProductOfCategoryCondition()
    	{ }

		[JsonProperty("category")]
		public ProductCategory Category { get; set; }

		[JsonProperty("max_amount")]
        public int MaxAmount { get; set; }

        /// <summary>
        /// Browsable(false) hides the flag from property grids, while JSON still reads it as
        /// calc_start_count.
        /// </summary>
        [JsonProperty("calc_start_count")]
	    [Browsable(false)]
        public override bool CalcStartCount { get; set; }
    }

    public class DeliverProductOfCategoryFromLootTableCondition : DeliverCondition
    {
	    public DeliverProductOfCategoryFromLootTableCondition()
	    {}
    }

    /// <summary>
    /// Same fields as the plain category config, plus the loot table id.
    /// </summary>
    [ConditionGenerator(typeof(DeliverProductOfCategoryFromLootTableCondition))]
    public class GeneratableDeliverProductOfCategoryFromLootTableCondition : VOGeneratableCondition
    {
        public GeneratableDeliverProductOfCategoryFromLootTableCondition()
        { }

        [JsonProperty("category")]
        public ProductCategory Category { get; set; }

        [JsonProperty("max_amount")]
        public int MaxAmount { get; set; }

        [JsonProperty("calc_start_count")]
        [Browsable(false)]
        public override bool CalcStartCount { get; set; }

        /// <summary>
        /// Edited through ExcelFieldConverter with the "loot_table" / "identifier" field reference.
        /// </summary>
        [JsonProperty("loot_table_id")]
        [WonderlandEditor.ExcelField("loot_table", "identifier")]
        [TypeConverter(typeof(WonderlandEditor.ExcelFieldConverter))]
        public string LootTableId { get; set; }
    }

}
