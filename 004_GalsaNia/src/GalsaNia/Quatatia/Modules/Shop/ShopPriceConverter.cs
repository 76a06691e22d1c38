/*
 * Lets Json.NET build a concrete price wherever an IBasePrice is expected. It reads the object's
 * "type" field, parsed case-insensitively into PriceType, and creates a ProductPrice, VOPrice or
 * VOCompositePrice to match.
 */
using System;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Shop
{
    public class ShopPriceConverter : JsonCreationConverter<IBasePrice>
    {
        public override bool CanConvert(Type objectType)
        {
            // Matches only properties declared exactly as IBasePrice, not types that implement it.
            return objectType == typeof (IBasePrice);
        }
        
        protected override IBasePrice Create(Type objectType, JObject jObject)
        {
            // A missing "type" field makes ToString throw on null. A name that isn't a PriceType
            // member makes Enum.Parse throw ArgumentException.
            PriceType jType = (PriceType) Enum.Parse(typeof (PriceType), jObject["type"].ToString(), true);
            var price = GetShopPriceByType(jType);
            if (price != null)
            {
                return price;
            }
            // A PriceType member that isn't handled in the switch ends here.
            throw new ArgumentException("could not create Price for price_type: " + jObject["type"]);
        }

        private IBasePrice GetShopPriceByType(PriceType type)
        {
            IBasePrice price = null;
            switch (type)
            {
                case PriceType.Product:
                    price = new ProductPrice();
                    break;
                case PriceType.Balance:
                    price = new VOPrice();
                    break;
                case PriceType.Composite:
                    price = new VOCompositePrice();
                    break;
            }

            return price;
        }
    }
}
