/*
 * Serializable template that the attribute links to DeliverCondition, holding the product id and
 * the amount to deliver. CalcStartCount is overridden only to hide it from the property editor,
 * and it keeps the same JSON name.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;
using System.ComponentModel;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	[ConditionGenerator(typeof(DeliverCondition))]
	public class GeneratableDeliverCondition : VOGeneratableCondition
	{
		/// <summary>
		/// The product identifier.
		/// </summary>
		[TypeConverter(typeof(ExcelFieldConverter))]
		[JsonProperty("product_id")]
		[ExcelField("products","identifier")]
		public string ProductId{
			get;set;
		}

		/// <summary>
		/// The amount.
		/// </summary>
		[JsonProperty("amount")]
		public int Amount{
			get;set;
		}
		
		[Browsable(false)]
		[JsonProperty("calc_start_count")]
		public override bool CalcStartCount{
			get;set;
		}
	}
}
