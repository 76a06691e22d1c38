/*
 * Trigger condition whose progress is the total of one product collected in the main park plus the
 * daily park. It is recomputed whenever either of those two statistics changes.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Statistics.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class CollectTotalProductCondition: StatisticChangedCondition
	{
		public CollectTotalProductCondition()
		{}

	    [JsonProperty("product_id")]
	    [ExcelField("products", "identifier")]
	    [TypeConverter(typeof(ExcelFieldConverter))]
        public string ProductId { get; set; }

		/// <summary>
		/// StatisticField names only the main-park counter; the daily counter is checked and added
		/// separately below.
		/// </summary>
		protected override string StatisticField => StatisticTypes.getProductCollectedField(ProductId, ParkType.Main);

        protected override void OnStatisticChanged(StatisticChangedMessage msg)
        {
            if (msg.Stat == StatisticField || msg.Stat == StatisticTypes.getProductCollectedField(ProductId, ParkType.Daily))
            {
                RefreshProgress();
            }
        }

		protected override int CalcProgress()
        {
            // Sums both counters: 7 collected in the main park and 3 in the daily park give
            // progress 10.
            return (int)_statistics.GetStatValue(StatisticField) + (int)_statistics.GetStatValue(StatisticTypes.getProductCollectedField(ProductId, ParkType.Daily));
        }

		public override string GetTaskText()
		{
			return Loca.Get("task_collect_product_text",
				"productName", ProductUtils.GetTranslation(ProductId));
		}
	}

}
