/*
 * A task condition tied to a catch statistic for one product. The key is the product id plus
 * "_fish_catched", so ProductId trout reads trout_fish_catched. The task text shows the product's
 * translated name.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class CatchFishCondition : StatisticChangedCondition
	{
		[GalsaNia.WonderlandEditor.ExcelField("products", "identifier")]
		[JsonProperty("product_id")]
		[System.ComponentModel.TypeConverter(typeof(GalsaNia.WonderlandEditor.ExcelFieldConverter))]
		public string ProductId { get; set; }

		protected override string StatisticField
		{
			get
			{
				return ProductId + "_fish_catched";
			}
		}

		public override string GetTaskText()
		{
			return Loca.Get("task_fish_catched_text", "fishName", ProductUtils.GetTranslation(ProductId));
		}
	}
}
