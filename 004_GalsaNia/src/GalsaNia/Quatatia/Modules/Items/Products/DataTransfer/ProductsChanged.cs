/*
 * Describes changes to the user's products as JSON. ProductsChanged holds newly added products
 * under "products_new" and amount changes under "products_change", each entry keyed by product id.
 * ProductsChangedMessage carries only its sender.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Items.Products.DataTransfer
{
    public class ProductChanged
    {
        public ProductChanged()
        {
        }

        [JsonProperty("amount")]
        public int Amount
        {
            get; 
            set;
        }

        [JsonProperty("id")]
        public string ProductId { get; set; }
    }


    public class ProductsChanged
    {
        public ProductsChanged()
        {
        }

        [JsonProperty("products_new")]
        public List<ProductNew> ProductsNew { get; set; }

        [JsonProperty("products_change")]
        public List<ProductChanged> ProductsChange { get; set; }
    }


    public class ProductsChangedMessage : MessageBase
    {
        public ProductsChangedMessage(object sender)
            : base(sender)
        {
        }
    }
}
