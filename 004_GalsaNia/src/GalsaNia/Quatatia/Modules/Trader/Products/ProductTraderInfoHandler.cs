/*
 * Adds trader data to product templates. The handler registers itself with the product manager
 * when constructed. For each template whose JSON holds a trader_info object, it returns a
 * ProductTraderInfo with the trade type, offer type, optional repeating price multiplier and a
 * link back to the template. User product extensions are not supported, so both of those overloads
 * return null.
 */
using System;

using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Trader;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Trader.Products
{
    [Serializable]
    public class ProductTraderInfo : IProductTemplateExtension, IExtensionData
    {
        public ProductTraderInfo()
        {
        }

        public TraderOfferType OfferType { get; set; }

        public TraderTradeType TradeType { get; set; }

        public IProductTemplate ProductTemplate { get; set; }

        public float? RepeatingPriceMultiplier { get; set; }
    }

    public class ProductTraderInfoHandler : InitializableService, IProductTemplateExtender
    {
        IProductManager _productManager;

        public ProductTraderInfoHandler(IProductManager productManager, IMessageBus bus)
            : base(bus)
        {
            _productManager = productManager;
            // Registration happens in the constructor, so the product manager knows the handler
            // even before Initialize runs.
            _productManager.RegisterProductInfoHandler(this);
        }
        protected override void DeInitializeSelf()
        {
        }

        protected override void InitializeSelf()
        {
            // There is nothing to load, so initialization completes at once.
            IsInitializedSelf = true;
        }

        public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
        {
            return null;
        }

        public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token)
        {
            return null;
        }

        public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
        {
            if (data["trader_info"] != null)
            {
                var offerToken = data["trader_info"];

                ProductTraderInfo productInfo = 
                    new ProductTraderInfo()
                        {
                            TradeType = (TraderTradeType)Enum.Parse(typeof(TraderTradeType), offerToken.Value<string>("trade_type"), true),
                            OfferType = (TraderOfferType)Enum.Parse(typeof(TraderOfferType), offerToken.Value<string>("offer_type"), true),
                            RepeatingPriceMultiplier = offerToken["repeating_multiplier"] != null ? 
                                offerToken.Value<float?>("repeating_multiplier") : null

                        };
                productInfo.ProductTemplate = template;
                return productInfo;
            }

            return null;
        }
        public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
        {
        }
    }
}
