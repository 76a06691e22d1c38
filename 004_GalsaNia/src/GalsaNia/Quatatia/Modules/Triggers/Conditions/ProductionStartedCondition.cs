/*
 * Trigger condition that tracks a statistic named after the conversion id plus _production_start,
 * so bread gives bread_production_start.
 */
using System.ComponentModel;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class ProductionStartedCondition : StatisticChangedCondition
    {
        [JsonProperty("conversion_id")]
        [ExcelField("product_conversion", "identifier")]
        [TypeConverter(typeof (ExcelFieldConverter))]
        public string ConversionId { get; set; }

        protected override string StatisticField
        {
            get { return ConversionId + "_production_start"; }
        }
    }
}
