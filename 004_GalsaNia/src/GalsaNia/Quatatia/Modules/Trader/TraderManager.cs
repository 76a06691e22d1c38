/*
 * Keeps the trader's current offers and trades in memory. On initialization it requests them from
 * TraderService and requests again after each error until it is initialized; later simulation
 * ticks that carry an updated trader replace them. Each replacement publishes storage-changed
 * messages for offers and for trades. Prices come from the shop item's price or sell price times a
 * configured factor, and repeating offers are priced by a multiplier raised to the number bought
 * today. Offers can be re-rolled locally with a seeded generator, and paying for a refresh costs a
 * base amount that doubles with each refresh already made.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Trader.Commands;
using GalsaNia.Quatatia.Modules.Trader.DataTransfer;
using GalsaNia.Quatatia.Modules.Trader.Messages;
using GalsaNia.Quatatia.Modules.Trader.Products;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace GalsaNia.Quatatia.Modules.Trader
{
    public partial class TraderManager : InitializableService, ITraderManager
    {
        public const string TRADER_CHAR = "char_merchant";
        /// <summary>
        /// Buy option key that RefreshOffers uses to look up the base currency and amount of a
        /// refresh.
        /// </summary>
        public const string REFRESH_OFFERS_BUY_OPTION = "refresh_traderoffers_base";

        private TraderService _service;
        private ShopManager _shop;
        private ProductManager _products;
        
        /// <summary>
        /// Trader state from the last backend response or simulation tick. SetTradesAndOffers
        /// overwrites all five fields together, and ReRollOffers replaces only _offers and
        /// _offerRefreshCount.
        /// </summary>
        private IEnumerable<VOTraderOffer> _offers;
        private IEnumerable<VOTraderTrade> _trades;
        private int _seed;
        private EpochTime _lastUpdate;
        private int _offerRefreshCount;
        private IPaymentManager _paymentManager;


        public TraderManager(
              IMessageBus bus
            , TraderService service
            , IShopManager shop
            , IProductManager products
            , IPaymentManager paymentManager
            ) : base(bus)
        {
            _service = service;
            // The as casts give null unless the injected implementations are ShopManager and
            // ProductManager, and the offer-eligibility and template queries below dereference
            // these fields.
            _shop = shop as ShopManager;
            _products = products as ProductManager;
            _paymentManager = paymentManager;
        }
        override public int PriorityNum
        {
            get
            {
                return 10;
            }
        }
        protected override void InitializeSelf()
        {
            // The handlers are attached before the request further down, so the response is
            // delivered to them.
            _service.getTradesAndOffers.OnComplete += getTradesAndoffers_OnComplete;
            _service.getTradesAndOffers.OnError += getTradesAndoffers_OnError;
            // The subscription is registered for cleanup by the base class, which is why
            // DeInitializeSelf detaches only the service handlers.
            AddSubscribtionForCleanup(_bus.Subscribe<ParkBackendSimulationMessage>(OnSimTick));

            if (_lastUpdate != null)//i.e. if we have already downloaded traders from backend
                IsInitializedSelf = true;
            // The backend is queried only while IsInitialized is still false, so a manager that
            // already holds data skips the request.
            if (!IsInitialized)
            {
                _service.GetTradesAndOffers();
            }
        }

        protected override void DeInitializeSelf()
        {
            _service.getTradesAndOffers.OnComplete -= getTradesAndoffers_OnComplete;
            _service.getTradesAndOffers.OnError -= getTradesAndoffers_OnError;
        }

        /// <summary>
        /// Stores the response, then marks this service initialized.
        /// </summary>
        private void getTradesAndoffers_OnComplete(GetTradesAndOffersResponse response)
        {
            SetTradesAndOffers(response);
            IsInitializedSelf = true;
        }

        /// <summary>
        /// Each error queues another request while initialization is pending. This code sets no
        /// retry count and no delay.
        /// </summary>
        private void getTradesAndoffers_OnError(GalsaNia.Core.WebServices.WebError error)
        {
            if (!IsInitialized)
            {
                _service.GetTradesAndOffers();
            }
        }

        /// <summary>
        /// Ticks whose simulation carries no updated trader leave the current state untouched.
        /// </summary>
        private void OnSimTick(ParkBackendSimulationMessage msg)
        {
            if(msg.Simulation.UpdatedTrader!=null)
                SetTradesAndOffers(msg.Simulation.UpdatedTrader);
        }

        /// <summary>
        /// A null store is ignored and keeps the previous state. Otherwise every field is replaced,
        /// ComplementItems runs, and only then are the Offer and Trade change messages published,
        /// so listeners see the state after that call.
        /// </summary>
        public void SetTradesAndOffers(GetTradesAndOffersResponse traderStore)
        {
            if (traderStore == null)
                return;
            _offers = traderStore.Offers;
            _trades = traderStore.Trades;
            _seed = traderStore.Seed;
            _offerRefreshCount = traderStore.offerRefreshCount;
            _lastUpdate = traderStore.last_update;
            ComplementItems();
            _bus.Publish(new TraderStorageChangedMessage(this, TraderAction.Offer));
            _bus.Publish(new TraderStorageChangedMessage(this, TraderAction.Trade));
        }

        /// <summary>
        /// Returns the stored sequence as it is, which stays null until the first response or tick
        /// arrives.
        /// </summary>
        public IEnumerable<VOTraderOffer> GetOffers()
        {
            return _offers;
        }

        public IEnumerable<VOTraderTrade> GetTrades()
        {
            return _trades;
        }

        /// <summary>
        /// Matches the trade entry by the product id of the slot's item. Where no trade matches,
        /// TraderItem is null. The sale is then run as a command holding a single SellTraderItem.
        /// </summary>
        public void SellItem(IShopItem item, uint amount, Inventory.IInventorySlot slot)
        {
            VOTraderTrade traderItem = _trades.FirstOrDefault(each => each.ProductId == slot.Item.ProductId);

            List<SellTraderItem> shopItems = new List<SellTraderItem>() {
                new SellTraderItem(){
                    Amount = amount,
                    InventorySlot = slot,
                    ShopItem = item,
                    TraderItem = traderItem
                }
            };

            SellItemToTraderCommand command = new SellItemToTraderCommand(shopItems);
            command.Execute();
        }

        /// <summary>
        /// The action chooses whether offers or trades are searched. If no item has the product id,
        /// nothing changes and no message is sent. Repeating offers go through UpdateSpecialItem,
        /// which ignores changedAmount. Every other item uses its own ChangeAmount: an offer with
        /// Amount 5 changed by 2 ends with Amount 3 and BoughtToday raised by 2, while a trade with
        /// Amount 5 rises to 7.
        /// </summary>
        public void UpdateItem(string productId, int changedAmount, TraderAction action)
        {
            IEnumerable<ITraderItem> storage = null;
            switch (action)
            {
                case TraderAction.Offer:
                    storage = _offers.Cast<ITraderItem>();
                    break;
                case TraderAction.Trade:
                    storage = _trades.Cast<ITraderItem>();
                    break;
            }

            var existingItem = storage.FirstOrDefault(each => each.ProductId == productId);
            if (existingItem != null)
            {
                if (IsSpecialItem(existingItem.ProductTemplate, action))
                {
                    UpdateSpecialItem(existingItem, changedAmount, action);
                }
                else
                {
                    existingItem.ChangeAmount(changedAmount);
                }
                _bus.Publish(new TraderItemChangedMessage(this, existingItem, action));
            }
        }

        /// <summary>
        /// The cost doubles with each refresh already made: a base amount of 10 with
        /// _offerRefreshCount 3 gives 10 * 2^3 = 80 in the buy option's currency.
        /// </summary>
        public void RefreshOffers()
        {
            var buyOption = _paymentManager.GetBuyOption(REFRESH_OFFERS_BUY_OPTION);
            uint amount = buyOption.Amount * (uint)Math.Pow(2, _offerRefreshCount);

            VOPrice price = new VOPrice() { Currency = buyOption.Currency, Amount = amount };

            var request = new RefreshOffersRequest(price, this);
            // The payment request is executed only from the confirm callback of the popup.
            request.ShowConfirmationPopup(Loca.Get("popup_refresh_offers_title"), Loca.Get("popup_refresh_offers_content"), e =>
            {
                _paymentManager.ExecuteRequest(request);
            }, "refresh", null, "alert_button_yes");
        }

        /// <summary>
        /// Only offers can be special, and only when the product's trader info marks them
        /// Repeating. Trades and products without trader info are never special.
        /// </summary>
        private bool IsSpecialItem(IProductTemplate product, TraderAction action)
        {
            if (product.HasExtensionData<ProductTraderInfo>())
            {
                switch (action)
                {
                    case TraderAction.Offer:
                        return product.GetExtensionData<ProductTraderInfo>().OfferType == TraderOfferType.Repeating;
                    case TraderAction.Trade:
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// A repeating offer counts one more purchase whatever the amount passed in, then drops its
        /// cached price so the next Price access is recomputed with the new count.
        /// </summary>
        private void UpdateSpecialItem(ITraderItem itemToUpdate, int amount, TraderAction action)
        {
            switch (action)
            {
                case TraderAction.Offer:
                    var info = itemToUpdate.ProductTemplate.GetExtensionData<ProductTraderInfo>();
                    if (info.OfferType == TraderOfferType.Repeating)
                    {
                        var traderOffer = itemToUpdate as VOTraderOffer;
                        traderOffer.BoughtToday++;
                        traderOffer.ResetPrice();
                    }
                    break;
            }
        }

        /// <summary>
        /// Special items take the repeating-offer price. Other products use their shop item data,
        /// and a product with no shop item data gets null.
        /// </summary>
        public IPrice GetTraderPrice(IProductTemplate product, TraderAction action)
        {
            if (IsSpecialItem(product, action))
            {
                return GetSpecialPrice(product, action);
            }
            else
            {
                if (product.HasExtensionData<IShopItem>())
                {
                    return GetTraderPrice(product.GetExtensionData<IShopItem>(), action);
                }
            }

            return null;
        }

        /// <summary>
        /// Rounds up after scaling. An offer priced 25 with a trader_sell_factor of 1.5 costs
        /// ceil(37.5) = 38 in its own currency. A trade gives ceil(SellPrice * trader_buy_factor)
        /// in the default currency. Any other action returns null.
        /// </summary>
        public IPrice GetTraderPrice(IShopItem item, TraderAction action)
        {

            IPrice returnPrice = null;

            switch (action)
            {
                case TraderAction.Offer:
                    returnPrice = (item.Price as IPrice).Clone();
                    returnPrice.Amount = (uint)Math.Ceiling(returnPrice.Amount * Const.Get("trader_sell_factor"));
                    break;

                case TraderAction.Trade:
                    returnPrice = new VOPrice();
                    returnPrice.Amount = (uint)Math.Ceiling(item.SellPrice * Const.Get("trader_buy_factor"));
                    returnPrice.Currency = Currency.Default;
                    break;
            }

            return returnPrice;
        }

        /// <summary>
        /// The offer is looked up in _offers by product id. Its price is the shop item's base price
        /// times the multiplier raised to BoughtToday, rounded up; trader_sell_factor is not
        /// applied. With a base of 100, a multiplier of 1.5 and 2 bought, the result is ceil(100 *
        /// 2.25) = 225. A missing multiplier counts as 1, which keeps the base price.
        /// </summary>
        private IPrice GetSpecialPrice(IProductTemplate product, TraderAction action)
        {
            IPrice returnPrice = null;
            if (action == TraderAction.Offer)
            {
                var item = _offers.FirstOrDefault(each => each.ProductId == product.Id);
                var info = product.GetExtensionData<ProductTraderInfo>();
                if (info.OfferType == TraderOfferType.Repeating)
                {
                    float mult = info.RepeatingPriceMultiplier.HasValue ? info.RepeatingPriceMultiplier.Value : 1f;
                    item.ResetPrice();
                    returnPrice = (product.GetExtensionData<IShopItem>().Price as IPrice).Clone();
                    returnPrice.Amount = (uint)Math.Ceiling(returnPrice.Amount * Math.Pow(mult, item.BoughtToday));
                    
                }
            }
            return returnPrice;
        }

        /// <summary>
        /// Only Default-type candidates are listed, with repeating items excluded. The list is
        /// sorted by Id, so a given seed draws the same products in CreateOffers whatever order the
        /// templates arrive in.
        /// </summary>
        public IEnumerable<IProductTemplate> ProductsToChooseFrom()
        {
            return _products.GetTemplates().Where(each => isPossibleOffer(each, true)).OrderBy(each => each.Id.Value);
        }

        public IEnumerable<IProductTemplate> SpecialProducts()
        {
            return _products.GetTemplates().Where(each => IsSpecialItem(each, TraderAction.Offer));
        }

        /// <summary>
        /// Does nothing before offers are loaded. The count is raised before CreateOffers, so the
        /// derived seed _seed + _offerRefreshCount differs from the one used before. Only the Offer
        /// change message is published.
        /// </summary>
        public void ReRollOffers()
        {
            if (_offers != null)
            {
                _offerRefreshCount++;
                _offers = CreateOffers(-1, false);
                _bus.Publish(new TraderStorageChangedMessage(this, TraderAction.Offer));
            }
        }

        /// <summary>
        /// A seed of -1 means the seed is derived from the stored seed and refresh count. Specials
        /// come first, then random draws fill the slots left by getMaxOffers.
        /// </summary>
        public List<VOTraderOffer> CreateOffers(int offerseed = -1, bool avoidDuplicateRolls = false)
        {
            if (offerseed == -1)
            {
                offerseed = _seed + _offerRefreshCount;
            }

            var products = ProductsToChooseFrom().ToList();
            var specials = SpecialProducts();
            List<VOTraderOffer> newOffers = new List<VOTraderOffer>();

            TotallyRandomNumbers prng = new TotallyRandomNumbers(offerseed);
            foreach (var special in specials)
            {
                VOTraderOffer offer = null;
                //if some repeating product is already a offer, take over that object. Buying progress of the repeating offer would get lost otherwise after every refresh
                var existingOffer = _offers.FirstOrDefault(each => each.ProductTemplate == special);
                if (existingOffer != null)
                {
                    offer = existingOffer;
                }
                else
                {
                    offer = CreateOfferFromTemplate(special, 1);
                }
                newOffers.Add(offer);
            }


            // Draws min(free slots, candidates): with 6 free slots and 10 candidates there are 6
            // draws, and a zero or negative slot count gives none.
            for (int i = 0, cnt = Math.Min(getMaxOffers(), products.Count()); i < cnt; i++)
            {
                var index = prng.GetNextInt(products.Count());
                IProductTemplate each = products.ElementAt(index);
                // Each chosen product is removed from the candidates, so it cannot be drawn again
                // in this roll.
                products.RemoveAt(index);
                // Random offers get the configured trader_sell_amount, while specials above start
                // with an amount of 1.
                VOTraderOffer offer = CreateOfferFromTemplate(each, (int)Const.Get("trader_sell_amount"));
                newOffers.Add(offer);
            }

            return newOffers;
        }

        private VOTraderOffer CreateOfferFromTemplate(IProductTemplate template, int Amount)
        {
            VOTraderOffer offer = new VOTraderOffer();
            offer.Amount = Amount;
            offer.ProductId = (string)template.Id;
            offer.ProductTemplate = template;
            // The price is left unset here and computed on the first Price access.
            offer.ResetPrice();
            return offer;
        }

        /// <summary>
        /// Products with no trader info, or with type None, are excluded. Repeating products count
        /// unless excluded by the flag. Default products need shop item data, must not be locked in
        /// the shop and need at least one valid seller. Any other case returns false.
        /// </summary>
        bool isPossibleOffer(IProductTemplate product, bool excludeRepeatingItems = false)
        {
            if (product.HasExtensionData<ProductTraderInfo>())
            {
                var info = product.GetExtensionData<ProductTraderInfo>();
                switch (info.OfferType)
                {
                    case TraderOfferType.None:
                        return false;
                    case TraderOfferType.Repeating:
                        return !excludeRepeatingItems;
                    case TraderOfferType.Default:
                        if (product.HasExtensionData<IShopItem>())
                        {
                            GalsaNia.Quatatia.Modules.Shop.IShopItem shopItem = product.GetExtensionData<IShopItem>();
                            bool unlocked = !_shop.IsLocked(shopItem);
                            return unlocked && shopItem.ValidSellers != null && shopItem.ValidSellers.Count > 0;
                        }
                        break;
                }
            }
            return false;
        }
        
        /// <summary>
        /// The specials count against the configured maximum: a trader_max_offers of 8 with 2
        /// repeating products leaves 6 slots for random offers.
        /// </summary>
        int getMaxOffers()
        {
            var specialProducts = _products.GetTemplates().Where(each => IsSpecialItem(each, TraderAction.Offer));
            return (int)Const.Get("trader_max_offers") - specialProducts.Count();
        }
        #region ToString
        /// <summary>
        /// Debug summary of the refresh count, the last update time ("-" before any data) and the
        /// seed.
        /// </summary>
        public override string ToString()
        {
            string s = "[TraderManager]\n";
            s += "ReRolls today:" + _offerRefreshCount + "\n";
            s += "Last update:" + (_lastUpdate != null ? _lastUpdate.DateTime.ToString() : "-") + "\n";
            
            s += "TradeSeed:" + _seed;
            return s;
        }
        #endregion
    }
}
