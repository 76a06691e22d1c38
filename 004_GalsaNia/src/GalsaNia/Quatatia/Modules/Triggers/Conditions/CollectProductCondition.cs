/*
 * Task condition on how many of one product the player has collected in a given park type, tracked
 * through the statistic field named by StatisticTypes.getProductCollectedField.
 */
using System.ComponentModel;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class CollectProductCondition : StatisticChangedCondition
	{
		[JsonProperty("product_id"), TypeConverter(typeof (ExcelFieldConverter)), ExcelField("products", "identifier")]
		public string ProductId { get; set; }

        [JsonProperty("park_type")]
        public ParkType ParkType { get; set; }

		/// <summary>
		/// AddProductAction increments this field with ParkType.Main, so a condition set to another
		/// park type does not see those increments.
		/// </summary>
		protected override string StatisticField
		{
		    get { return StatisticTypes.getProductCollectedField(ProductId, ParkType); }
		}

	    public override string GetTaskText()
	    {
	        return Loca.Get("task_collect_product_text",
	            new string[] {"productName", ProductUtils.GetTranslation(ProductId)});
	    }
	}
}
