/*
 * A trader offer read from JSON with its product id, remaining amount and count bought today. Its
 * price is fetched from the trader manager under the Offer action and cached until ResetPrice
 * clears it.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Trader
{
    public class VOTraderOffer : ITraderItem
    {
        [JsonProperty("product_id")]
        public string ProductId { get; set; }
        public int Amount { get; set; }
        [JsonProperty("bought_today")]
        public int BoughtToday { get; set; }
        public IProductTemplate ProductTemplate { get; set; }
        IPrice _traderModifiedPrice;

        public IPrice Price
        {
            get
            {
                // A null price from the manager is not cached, so that case is asked again on
                // every access.
                if (_traderModifiedPrice == null)
                {
                    ITraderManager traderManager = ServiceLocator.Instance.GetService<ITraderManager>();
                    _traderModifiedPrice = traderManager.GetTraderPrice(ProductTemplate, TraderAction.Offer);
                }
                return _traderModifiedPrice;
            }
        }

        /// <summary>
        /// Moves units from the stock into the bought count: Amount 5 changed by 2 becomes 3, and
        /// BoughtToday rises by 2.
        /// </summary>
        public void ChangeAmount(int changeBy)
        {
            Amount -= changeBy;
            BoughtToday += changeBy;
        }

        public void ResetPrice()
        {
            _traderModifiedPrice = null;
        }
    }
}
