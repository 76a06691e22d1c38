/*
 * Holds a product id and a count read from JSON under the keys "id" and "count", used as the
 * entries of the new-products list in the products-changed payload.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Products.DataTransfer
{
    public class ProductNew
    {
        public ProductNew()
        {
        }

        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("id")]
        public string ProductId { get; set; }

        [JsonIgnore]
        public IProductTemplate ProductTemplate
        {
            get { throw new System.InvalidOperationException(); }
        }
    }
}
