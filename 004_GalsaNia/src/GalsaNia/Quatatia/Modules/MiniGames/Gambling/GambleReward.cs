/*
 * Holds one gamble prize, a currency amount and/or a dropped product, read from JSON under "price"
 * and "product". It offers both as a single composite price, which is built on the first read of
 * AsPrice and cached until either setter clears the cache.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling
{
    public class GambleReward
    {
        private VOPrice _currencyReward;
        private DroppedProduct _productReward;
        private VOCompositePrice _asPrice;

        public GambleReward()
        {
           
        }

        [JsonProperty("price")]
        public VOPrice CurrencyReward
        {
            get { return _currencyReward; }
            set
            {
                _currencyReward = value;
                _asPrice = null;
            }
        }

        [JsonProperty("product")]
        public DroppedProduct ProductReward
        {
            get { return _productReward; }
            set
            {
                _asPrice = null;
                _productReward = value;
            }
        }

        public VOCompositePrice AsPrice { get
        {
            if (_asPrice == null)
            {
                _asPrice = GetAsCompositePrice();
            }
            return _asPrice;
        } }
        /// <summary>
        /// Entries go currency first, then product. With neither set the list is empty, not null.
        /// Example: a price plus a product of amount 3 gives two entries, the second a ProductPrice
        /// with Amount 3u.
        /// </summary>
        private VOCompositePrice GetAsCompositePrice()
        {
            VOCompositePrice compPrice = new VOCompositePrice();
            compPrice.Prices = new System.Collections.Generic.List<IBasePrice>();
            if (CurrencyReward != null)
            {
                compPrice.Prices.Add(CurrencyReward);
            }
            if (ProductReward != null)
            {

                // The dropped product's amount is cast to uint for the price entry.
                ProductPrice product = new ProductPrice{Amount = (uint)ProductReward.Amount, ProductId  = ProductReward.ProductId};
                compPrice.Prices.Add(product);
            }
            return compPrice;
        } 
    }
}
