/*
 * Shows one trader item, either an offer or a trade, in a shop-style cell. Assigning Item redraws
 * the cell. It also redraws on any payment success, and whenever a TraderItemChangedMessage names
 * this same item instance; both subscriptions are registered for cleanup. Refresh switches between
 * the empty and filled states, fills in the icon, texts, count and price list, and enables the
 * filled state's button through CheckEnabled.
 */
using System;
using System.Collections.Generic;

using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Trader.Scripts
{
    public class TraderItemViewModel : ShopBaseViewModel
    {
        public GameObject EmptyState;
        public GameObject FilledState;
        public Button BuyButton;
        public Text Count;

        private ITraderItem _item;
        private IInventoryManager _inventoryManager;
        private IShopItem _shopData;

        /// <summary>
        /// Invoked by ItemSelected with the current item, which may be null.
        /// </summary>
        public Action<ITraderItem> OnItemClicked;

        public ITraderItem Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
                Refresh();
            }
        }

        /// <summary>
        /// Called on item-click event.
        /// Used as delegate for event-triggers, not project conform.
        /// </summary>
        public void ItemSelected()
        {
            if (OnItemClicked != null)
            {
                OnItemClicked(_item);
            }
        }

        protected override void registerServices()
        {
            base.registerServices();
            // CheckEnabled needs this service to count how many of a trade's product the player
            // holds.
            _inventoryManager = _serviceLocator.GetService<IInventoryManager>();
        }

        protected override void Init()
        {
            base.Init();
            this.AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage>(OnPaymentSuccess));
            this.AddSubscribtionForCleanup(_bus.Subscribe<Messages.TraderItemChangedMessage>(OnTraderItemChanged));
        }

        private void OnPaymentSuccess(PaymentSuccessMessage msg)
        {
            Refresh();
        }

        protected override void Refresh()
        {
            if (Item == null)
            {
                _shopData = null;
                FilledState.SetActive(false);
                EmptyState.SetActive(true);
            }
            else
            {
                base.Refresh();
                FilledState.SetActive(true);
                EmptyState.SetActive(false);
                // The icon and texts are updated only when the template has shop data; otherwise
                // they keep what the previous item set.
                _shopData = Item.ProductTemplate.GetExtensionData<IShopItem>();
                if (_shopData!=null)
                {
                    Icon.sprite = _shopData.Icon;
                    if (Name != null)
                    {
                        Name.text = _shopData.Translation;
                    }
                    if (Description != null)
                    {
                        Description.text = _shopData.DescriptionTranslation;
                    }
                 
                }
                
                Count.text = Item.Amount.ToString();

                var button = FilledState.GetComponent<Button>();
                button.interactable = CheckEnabled();

                _priceListProvider.UpdateData(GetPrices());
            }
        }

        protected override IEnumerable<IBasePrice> GetPrices()
        {
            var result = new List<IBasePrice>();
            // GetPrices always returns exactly one entry, which is null when no item is set.
            result.Add(_item != null? _item.Price : null);
            return result;
        }

        private void OnTraderItemChanged(Messages.TraderItemChangedMessage msg)
        {
            // This is a reference comparison, so an equal but separate item object does not
            // trigger a redraw.
            if (msg.Item == _item)
            {
                Refresh();
            }
        }

        /// <summary>
        /// An offer is enabled while stock remains. A trade also needs at least one of its product
        /// in inventory, so a trade with Amount 3 and none of the product in inventory stays
        /// disabled. Any other item type is disabled.
        /// </summary>
        private bool CheckEnabled()
        {
            if (_item is VOTraderOffer)
            {
                return _item.Amount > 0;
            }
            else if (_item is VOTraderTrade)
            {
                return _item.Amount > 0 && _inventoryManager.GetProductCount(_item.ProductId) > 0;
            }
            return false;
        }
    }
}
