/*
 * Plain data for a bonus product: its id (JSON key "product_id"), an amount, a collected flag and
 * a raw JSON object.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class VOBonusProduct
    {
        [JsonProperty("product_id")]
        public MongoId ProductId { get; set; }
        public int Amount { get; set; }
        public bool Collected { get; set; }
        public JObject Token { get; set; }
    }
}
