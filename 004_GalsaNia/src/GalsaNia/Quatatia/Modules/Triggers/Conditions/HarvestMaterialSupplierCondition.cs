/*
 * Generatable trigger condition naming a material supplier type; the ConditionGenerator attribute
 * links it to MaterialSupplierHarvestedCondition. min_amount and max_amount have no JsonProperty,
 * so Json.NET matches them by their property names.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions{
	using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;
	using System.ComponentModel;
	using GalsaNia.WonderlandEditor;
	using Newtonsoft.Json;

	[ConditionGenerator( typeof( MaterialSupplierHarvestedCondition ) )]
	public class HarvestMaterialSupplierCondition : VOGeneratableCondition
	{
		[ExcelField("material_supplier", "identifier")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		[JsonProperty("material_supplier_id")]
		public string MaterialSupplierId { get; set; }

		public int min_amount { get; set; }
		public int max_amount { get; set; }

	}
}
