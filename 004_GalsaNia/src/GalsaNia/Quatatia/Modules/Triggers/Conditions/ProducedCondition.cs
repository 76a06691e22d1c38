/*
 * Trigger condition met through a statistic named after a product; its task text names the product
 * in the player's language.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Services;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class ProducedCondition : StatisticChangedCondition
    {
        [JsonProperty("product_id")]
        [TypeConverter(typeof (ExcelFieldConverter))]
        [ExcelField("product_conversion", "product_id")]
        public string ProductId { get; set; }

        protected override string StatisticField
        {
            // A product id such as wood maps to the statistic wood_produced.
            get { return ProductId + "_produced"; }
        }

        public override string GetTaskText()
        {
            return Loca.Get("condition_text_produced_product", "product", ServiceLocator.Instance.GetService<IProductManager>().GetTemplate(ProductId).Translation);
        }
    }
}
