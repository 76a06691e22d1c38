/*
 * Shows the trader's trades, the items the trader will buy from the player, as a list, and opens a
 * sell popup for a matching inventory slot. Init builds the list provider once, fills it from the
 * trader manager and subscribes to storage-change messages. The list is rebuilt only when the
 * message's action is Trade. UpdateTrades reads _trader, so registerServices must have set it
 * before Init runs. Both entry points, a clicked row or a given slot, end in SellItem(slot, item),
 * which publishes a popup carrying the trader's sell command, the trade's price and its remaining
 * amount.
 */
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Shop.Notifications;
using GalsaNia.Quatatia.Modules.Trader.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Trader.Scripts {
    public class TraderTradesComponent : ViewModelBehavior {
        public ListConfig ListConfig;
        private ListProvider<VOTraderTrade, TraderItemViewModel> _listContentProvider;
        private ITraderManager _trader;
        private IInventoryManager _inventory;

        public TraderTradesComponent() {
        }

        public override void OnAwake() {
            base.OnAwake();
        }

        protected override void Init() {
            base.Init();

            // The null check keeps a single provider across repeated Init calls, so the update
            // delegate is wired only once.
            if (_listContentProvider == null) {
                _listContentProvider = new ListProvider<VOTraderTrade, TraderItemViewModel>(ListConfig);
                _listContentProvider.UpdateDelegate = UpdateItem;
            }

            UpdateTrades();
            
            AddSubscribtionForCleanup(_bus.Subscribe<TraderStorageChangedMessage>(OnTraderStorageChanged));
        }

        protected override void registerServices() {
            base.registerServices();
            _trader = _serviceLocator.GetService<ITraderManager>();
            _inventory = _serviceLocator.GetService<IInventoryManager>();
        }

        /// <summary>
        /// A clicked trade row is matched to the inventory slot holding that product. Nothing
        /// happens if the player has no such slot or the trader's remaining demand is 0.
        /// </summary>
        public void ItemClicked(ITraderItem item) {
            var slot = _inventory.GetSlotForProduct(item.ProductId);
            if (slot != null && item.Amount > 0) {
                SellItem(slot, item);
            }
        }

        /// <summary>
        /// This is the reverse path: starting from a slot, it takes the first trade with the same
        /// product id. Empty slots, products the trader does not want and trades with no remaining
        /// amount are ignored.
        /// </summary>
        public void SellItem(IInventorySlot slot) {
            if (slot.Item != null) {
                var trade = _trader.GetTrades().FirstOrDefault(each => each.ProductId == slot.Item.ProductId);
                if (trade != null && trade.Amount > 0) {
                    SellItem(slot, trade);
                }
            }
        }

        /// <summary>
        /// On confirm the popup executes the trader's SellItem. MaxSellAmount caps the quantity at
        /// the trade's remaining demand, so a trade with Amount 5 allows at most 5 to be sold. The
        /// popup gets an empty button array.
        /// </summary>
        public void SellItem(IInventorySlot slot, ITraderItem item) {
            var data = new SellFromSlotNotificationData {
                Slot = slot,
                ExcecutionCommand = _trader.SellItem,
                MaxSellAmount = item.Amount,
                BuyPrice = item.Price
            };

            _bus.Publish(new ShowPopupMessage(this,
                new NotificationConfig(typeof (SellFromSlotNotification), new NotificationButton[0], data)));
        }

        private void UpdateItem(TraderItemViewModel vm, ITraderItem data) {
            // Every trade row shows its price as a sell price.
            vm.GetComponentInChildren<PriceDisplayConfig>().Type = PriceBuyType.Sell;
            vm.Item = data;
            vm.OnItemClicked = ItemClicked;
        }

        private void ResetItem(TraderItemViewModel vm, int index) {
            vm.Item = null;
            vm.OnItemClicked = null;
        }

        /// <summary>
        /// Only Trade changes rebuild this list; Offer changes are handled by TraderWindow.
        /// </summary>
        public void OnTraderStorageChanged(TraderStorageChangedMessage msg) {
            if (msg.TraderAction == TraderAction.Trade) {
                UpdateTrades();
            }
        }

        /// <summary>
        /// Each update rebuilds the list from the full trade set fetched from the trader manager.
        /// </summary>
        private void UpdateTrades() {
            var trades = _trader.GetTrades();
            _listContentProvider.UpdateData(trades);
        }
    }
}
