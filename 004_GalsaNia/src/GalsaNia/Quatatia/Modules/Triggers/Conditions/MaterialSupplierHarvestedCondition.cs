/*
 * Condition driven by a statistic whose key is built from the supplier id, so each supplier type
 * has its own key.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions{
	using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;
	using GalsaNia.WonderlandEditor;
	using GalsaNia.Quatatia.Services;
	using Newtonsoft.Json;
	using System.ComponentModel;

	public class MaterialSupplierHarvestedCondition : StatisticChangedCondition
	{
		public MaterialSupplierHarvestedCondition() { }

		[ExcelField("material_supplier", "identifier")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		[JsonProperty("material_supplier_id")]
		public string MaterialSupplierId { get; set; }

		protected override string StatisticField
		{
			get
			{
				// For the id stone the key is stone_material_supplier_harvested.
				return MaterialSupplierId + "_material_supplier_harvested";
			}
		}

		public override string GetTaskText()
		{
			// The localization key embeds the id the same way: stone gives
			// material_supplier_stone_harvest_text.
			return Loca.Get("material_supplier_" + MaterialSupplierId + "_harvest_text");
		}

	}
}
