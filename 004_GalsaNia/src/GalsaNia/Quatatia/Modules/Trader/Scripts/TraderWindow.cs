/*
 * Trader window that lists the trader's offers for purchase, switches between the offer and trade
 * tabs, and sells items dropped onto it. OnAwake builds the offers list provider and marks the
 * offers tab as current. Init fills that list and subscribes to storage changes, refreshing only
 * on Offer actions. A purchase goes through the shop manager's HandleSale with OnBuyCommandAdded
 * as the callback, which then reduces the trader's offer by the bought amount. A dropped slot is
 * first checked for durability, then opens a sell popup whose confirmation calls the shop's
 * SellFromSlot.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Commands;
using GalsaNia.Quatatia.Modules.Shop.Notifications;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Modules.Trader.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Trader.Scripts {
    public class TraderWindow : BaseWindow<TraderWindowAction> {
        public ListConfig ListConfig;
        public Text Title;
        private ListProvider<VOTraderOffer, TraderItemViewModel> _listContentProvider;
        private IShopManager _shop;
        private ITraderManager _trader;
        /// <summary>
        /// Holds the offers fetched by the most recent UpdateOffers call.
        /// </summary>
        private System.Collections.Generic.IEnumerable<VOTraderOffer> _offers;
        private IBalanceProvider _balance;
        private IInventoryManager _inventory;
        private IProductManager _productManager;
        /// <summary>
        /// Objects shown only while the trades tab is selected; OffersNodes does the same for the
        /// offers tab.
        /// </summary>
        public GameObject[] TradesNodes;
        public GameObject[] OffersNodes;
        public Button TabOffers;
        public Button TabTrades;

        public TraderWindow() {
        }

        public override void OnAwake() {
            base.OnAwake();
            if (_listContentProvider == null) {
                _listContentProvider = new ListProvider<VOTraderOffer, TraderItemViewModel>(ListConfig);
                _listContentProvider.UpdateDelegate = UpdateItem;
            }
            // The offers tab starts as current, matching the offers title set in Init. The current
            // tab is marked by making its button non-interactable.
            TabOffers.interactable = false;
        }

        protected override void registerServices() {
            base.registerServices();

            _shop = _serviceLocator.GetService<IShopManager>();
            _trader = _serviceLocator.GetService<ITraderManager>();
            _balance = _serviceLocator.GetService<IBalanceProvider>();
            _inventory = _serviceLocator.GetService<IInventoryManager>();
            _productManager = _serviceLocator.GetService<IProductManager>();
        }

        protected override void Init() {
            base.Init();
            
            UpdateOffers();
            
            Title.text = Loca.Get("merchant_window_title_offers");
            
            AddSubscribtionForCleanup(_bus.Subscribe<TraderStorageChangedMessage>(OnTraderStorageChanged));
        }

        public void RefreshOffers() {
            _trader.RefreshOffers();
        }

        /// <summary>
        /// A button that is neither tab leaves both flags false. Both tab buttons then become
        /// interactable, all trade and offer nodes are hidden, and the title falls back to the sell
        /// title.
        /// </summary>
        public void SelectTab(Button b) {
            var isOfferTab = b == TabOffers;
            var isTradeTab = b == TabTrades;

            //we have a maximum of 3 tabs
            TabTrades.interactable = !isTradeTab;
            TabOffers.interactable = !isOfferTab;

            foreach (var each in TradesNodes) {
                each.SetActive(isTradeTab);
            }
            foreach (var each in OffersNodes) {
                each.SetActive(isOfferTab);
            }

            if (isTradeTab) {
                Title.text = Loca.Get("merchant_window_title_trades");
            } else if (isOfferTab) {
                Title.text = Loca.Get("merchant_window_title_offers");
            } else {
                Title.text = Loca.Get("shop_window_sell_title");
            }
        }

        public void OnBuyItemClicked(ITraderItem offer) {
            // The cast requires the offer's product template to implement IExtensionDataProvider
            // and throws InvalidCastException otherwise. The shop item is read from its extension
            // data.
            var item = ((IExtensionDataProvider)offer.ProductTemplate).GetExtensionData<IShopItem>();
            // The offer's own price and amount are passed, so the sale uses the trader's terms
            // rather than the shop's.
            _shop.HandleSale(item, "char_merchant", offer.Price, offer.Amount, OnBuyCommandAdded);
        }

        private void UpdateItem(TraderItemViewModel vm, ITraderItem data) {
            vm.Item = data;
            vm.OnItemClicked = OnBuyItemClicked;
        }


        private void OnTraderStorageChanged(TraderStorageChangedMessage msg) {
            if (msg.TraderAction == TraderAction.Offer) {
                UpdateOffers();
            }
        }

        /// <summary>
        /// The handler removes itself from the command's callback first, so it runs at most once
        /// per command. Commands other than BuyItemCommand leave the offer untouched.
        /// </summary>
        public void OnBuyCommandAdded(AbstractCommand cmd) {
            cmd.CommandCallback -= OnBuyCommandAdded;
            var buyCmd = cmd as BuyItemCommand;
            if (buyCmd != null) {
                var shopItem = buyCmd.GetItem();
                var buyAmount = buyCmd.GetBuyAmount();

                //reduce the offer
                _trader.UpdateItem((string)shopItem.Id, (int)buyAmount, TraderAction.Offer);
            }
        }

        private void UpdateOffers() {
            _offers = _trader.GetOffers();
            _listContentProvider.UpdateData(_offers);
        }
        
        public void DropSellItem(IInventorySlot slot) {
			// Only repairable items are checked. A worn item is refused: durability 37.6 against a
			// maximum of 50 shows a popup with "37" (truncated by the int cast) and "50", then
			// returns without opening the sell popup.
			if (slot.Item.HasExtensionData<IRepearable>()) {
				var durability = slot.Item.GetExtensionData<IRepearable>().Durability;
				var maxDurability = slot.Item.ProductTemplate.GetExtensionData<IRepearableTemplate>().Durability;

			    if (durability < maxDurability) {
			        _bus.Publish<ShowPopupMessage>(new ShowTextMessage(this, Loca.Get("popup_may_not_sell_damaged_items_text",
			            "durability", $"{(int) durability}", "maxDurability", $"{maxDurability}")
                            , Loca.Get("popup_may_not_sell_damaged_items_title")));

			        return;
			    }
			}
            
            // Unlike trade sales, no MaxSellAmount or BuyPrice is set here. On confirm the popup
            // calls OnSellConfirmed.
            var data = new SellFromSlotNotificationData {
                Slot = slot,
                ExcecutionCommand = OnSellConfirmed
            };

            _bus.Publish(new ShowPopupMessage(this,
                new NotificationConfig(typeof (SellFromSlotNotification), new NotificationButton[0], data)));
        }

        /// <summary>
        /// The single slot sale is wrapped in a one-element array for the shop's batch
        /// SellFromSlot.
        /// </summary>
        private void OnSellConfirmed(IShopItem item, uint amount, IInventorySlot slot) {
            _shop.SellFromSlot(new[] {new SellFromSlotItem { ShopItem = item, Amount = amount, InventorySlot = slot }});
        }

        public override void OnClosed() {
            base.OnClosed();
        }
    }
}
