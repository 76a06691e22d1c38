/*
 * Trigger condition tied to one product's converted-product statistic. Its statistic key comes
 * from the same StatisticTypes field that ConvertProductCommand increments, and its task text
 * names the product's translation.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Services;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System.ComponentModel;
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    
    public class ConvertProductCondition : StatisticChangedCondition
    {
        public ConvertProductCondition()
        {
        }

        /// <summary>
        /// Serialised as product_id; it selects which product's conversions count.
        /// </summary>
        [ExcelField("products", "identifier"), JsonProperty("product_id"), TypeConverter(typeof(ExcelFieldConverter))]
        public string ProductId { get; set; }

        protected override string StatisticField
        {
            get { return StatisticTypes.getProductConvertedField(ProductId); }
        }

        public override string GetTaskText()
        {
            return Loca.Get("task_text_product_converted", "product", ProductUtils.GetTranslation(ProductId));
        }
    }
}
