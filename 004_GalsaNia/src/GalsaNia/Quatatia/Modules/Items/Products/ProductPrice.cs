/*
 * A price paid in a product, serialized with "product_id", "amount" and a fixed "type" of Product.
 * The template behind the id is looked up lazily through the product manager and kept in a field
 * excluded from both JSON and Unity serialization, so it is looked up again after deserializing.
 * Icon and tooltip both derive from that id.
 */
using Newtonsoft.Json;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Mongo;
using UnityEngine;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Items.Products.ToolTip;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    [System.Serializable]
    public class ProductPrice : IBasePrice
    {
        [JsonIgnore] [System.NonSerialized] private IProductTemplate _product;

        public ProductPrice()
        {
        }

        [JsonProperty("product_id")] 
        public MongoId ProductId { get; set; }

        [JsonProperty("amount")] 
        public uint Amount { get; set; }

        [JsonProperty("type")] 
        public PriceType Type
        {
            get { return PriceType.Product; }
        }

        // Used by toolTips.
        public Sprite GetIcon()
        {
            // Resolves the sprite through ProductUtils, which throws when no template matches the
            // id.
            return ProductUtils.GetProductImageSprite(ProductId);
        }

        public IToolTipConfig GetToolTipConfig(PriceToolTipTrigger trigger)
        {
            return new ProductToolTipConfig(Product, trigger);
        }

        // from mongoID to ProductTemplate
        [JsonIgnore] 
        public IProductTemplate Product
        {
            get
            {
                // A null lookup result is not kept, so the next access tries again.
                if (_product == null)
                {
                    _product = ServiceLocator.Instance.GetService<IProductManager>().GetTemplate(ProductId);
                }
                return _product;
            }
        }
    }
}
