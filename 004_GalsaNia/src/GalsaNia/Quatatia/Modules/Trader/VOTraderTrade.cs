/*
 * A trade entry read from JSON with its product id and amount. Its price is fetched from the
 * trader manager under the Trade action the first time it is needed.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Trader
{
    public class VOTraderTrade : ITraderItem
    {
        [JsonProperty("product_id")]
        public string ProductId{get;set;}
        public int Amount{get;set;}
        public IProductTemplate ProductTemplate{get;set;}
        IPrice _traderModifiedPrice;

        public IPrice Price
        {
            get 
            {
                if (_traderModifiedPrice == null)
                {
                    ITraderManager traderManager = ServiceLocator.Instance.GetService<ITraderManager>();
                    _traderModifiedPrice = traderManager.GetTraderPrice(ProductTemplate, TraderAction.Trade);
                }
                return _traderModifiedPrice;
            }
        }
        
        /// <summary>
        /// Adds to the amount and leaves the cached price alone. A non-null price, once fetched, is
        /// never cleared because this type has no reset.
        /// </summary>
        public void ChangeAmount(int changeBy)
        {
            Amount += changeBy;
        }
    }
}
