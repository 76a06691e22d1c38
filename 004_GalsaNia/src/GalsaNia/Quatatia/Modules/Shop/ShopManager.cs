/*
 * Central shop service. It keeps one IShopItemProvider per ShopItemType, and items, buy commands
 * and lock checks are all delegated to the provider for an item's type. HandleSale works out how
 * many units the player may buy, capped by balance, an optional limit and, for products, inventory
 * space, and then opens the buy popup or an error popup. BuyItem turns a chosen amount into a
 * provider-built command, which runs through the payment manager either directly or after a
 * confirmation popup. On an insufficient balance, the popup's OK button routes the player to the
 * bank or the premium shop.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Shop.Commands;
using GalsaNia.Quatatia.Modules.Shop.Notifications;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Modules.Trader;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Premium;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Modules.Items.Equipment;

namespace GalsaNia.Quatatia.Modules.Shop
{
    public class ShopManager : InitializableService, IShopManager
    {
        IPaymentManager _paymentManager;

        /// <summary>
        /// Keyed by item type. Every lookup by item.Type throws KeyNotFoundException when no
        /// provider is registered for that type.
        /// </summary>
        Dictionary<ShopItemType, IShopItemProvider> _providers;

        IBalanceProvider _balance;

        IProductManager _products;
        IInventoryManager _inventory;

        public ShopManager(IMessageBus bus, IPaymentManager paymentManager,
            IProductManager products,
            IInventoryManager inventory, 
            IBalanceProvider balance) : base(bus)
        {
            _paymentManager = paymentManager;
            _providers = new Dictionary<ShopItemType, IShopItemProvider>();
            _products = products;
            _inventory = inventory;
            _balance = balance;
        }

        public override int PriorityNum
        {
            get
            {
                return 9;
            }
        }

        public void RegisterShopItemProvider(IShopItemProvider provider, ShopItemType type)
        {
            // Only one provider is allowed per type, and registering a second one throws instead
            // of replacing the first.
            if (_providers.ContainsKey(type))
            {
                throw new Exception("Tried to register second price validator for price type: " + type);
            }
            _providers.Add(type, provider);
        }

        public void DeregisterShopItemProvider(IShopItemProvider provider, ShopItemType type)
        {
            // Removal goes by type only. Dictionary.Remove does nothing and doesn't throw when the
            // type isn't present.
            _providers.Remove(type);
        }

        public IEnumerable<IShopItem> GetItems()
        {
            // A new list is built on each call, holding the items of all providers in the
            // dictionary's enumeration order.
            List<IShopItem> items = new List<IShopItem>();
            foreach (var provider in _providers.Values)
            {
                items.AddRange(provider.GetShopItems());
            }

            return items;
        }

        public void BuyItem(IShopItem item, uint amount, string seller, IPrice modifiedPrice = null, Action<AbstractCommand> commandCallback = null)
        {
            BuyItemCommand cmd = _providers[item.Type].GetBuyCommand(item, amount, seller, modifiedPrice);

            if (commandCallback != null)
            {
                cmd.CommandCallback += commandCallback;
            }

            // A modified price, when given, replaces the item's listed price both here and in the
            // command the provider builds.
            IBasePrice price = modifiedPrice ?? item.Price;

            var price_voprice = price as VOPrice;

            // && binds tighter than ||. Confirmation is asked for when the price is a VOPrice in
            // Premium currency, or when it isn't a VOPrice at all. A VOPrice in any other currency
            // is executed at once.
            if (price_voprice != null && price_voprice.Currency == Currency.Premium
                || !(price is VOPrice))
            {
                cmd.ShowConfirmationPopup(Loca.Get("buy_shop_item_title"),
                    Loca.Get("buy_shop_item_content", "item", item.Translation, "amount", amount.ToString()),
                    _ => _paymentManager.ExecuteRequest(cmd), item.Icon != null ? item.Icon.name : string.Empty, null, "alert_button_yes");
            }
            else
            {
                _paymentManager.ExecuteRequest(cmd);
            }
        }

        public bool IsLocked(IShopItem item)
        {
            var provider = _providers[item.Type];
            return provider.IsLocked(item);
        }

        public void SellFromSlot(IEnumerable<SellFromSlotItem> sellItems)
        {
            // A sale runs its command straight away and doesn't go through the payment manager.
            var cmd = new SellFromSlotCommand(sellItems);
            cmd.Execute();
        }

        #region Initialization

        protected override void InitializeSelf()
        {
            // There is no setup to do, so the service reports itself initialized at once.
            IsInitializedSelf = true;
        }

        protected override void DeInitializeSelf()
        {
        }

        #endregion

        #region Handlings

        private void HandleInsufficentBalance(IBasePrice price)
        {
            // Prices that aren't an IPrice, and currencies other than Default and Premium, lead to
            // no navigation.
            IPrice p = price as IPrice;

            if(p != null)
            {
                var openPremiumShop = false;

                switch(p.Currency)
                {
                    case Currency.Default:
                        // If default currency is short but any premium currency is held, the bank
                        // window opens. With no premium balance, the premium shop opens instead.
                        if(_balance.Balance.GetBalance(Currency.Premium) > 0)
                        {
                            _bus.Publish(new Navigate(this, typeof(BankWindow), NavigateAction.Show, WindowMode.ShowBalance));
                        }
                        else
                        {
                            openPremiumShop = true;
                        }
                        break;
                    case Currency.Premium:
                        openPremiumShop = true;
                        break;
                }

                if(openPremiumShop)
                {
                    _bus.Publish(new Navigate(this, typeof(PremiumShopWindow), NavigateAction.Show, WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowPremium));
                }
            }
        }

        #endregion Handlings

        public void HandleSale(IShopItem item, string sellerId, IBasePrice price, int limit = int.MaxValue, Action<AbstractCommand> callback = null)
        {
            // Example: a balance that covers 12 units with a limit of 5 gives 5. A limit of 0
            // gives 0 in the same way as an empty balance.
            int maxStack = Math.Min(_balance.GetMaxPossibleBuyAmount(price), limit);

            if(maxStack == 0)
            {
                // The OK button calls HandleInsufficentBalance, which routes the player to where
                // more currency can be obtained.
                _bus.Publish(new ShowTextMessage(this, Loca.Get("popup_insufficient_balance_text"), Loca.Get("popup_insufficient_balance_title"), "fehlt",
                    new[] { new NotificationButton("OK", _ => 
                        HandleInsufficentBalance(price), NotificationButtonType.Blue) }));
            }
            else
            {
                if (item.Type == ShopItemType.Product)
                {
                    IProductTemplate template = _products.GetTemplate(item.Id);
                    // Only products are capped by inventory space. For example, 5 affordable units
                    // with room for 3 gives a popup maximum of 3, and room for 0 leads to the
                    // inventory-full message.
                    int maxSpace = _inventory.GetMaxSpace(template);

                    //Crop more
                    maxStack = Mathf.Min(maxStack, maxSpace);
                }

                if (maxStack > 0)
                {
                    //Open the popup
                    BuyItemNotificationData notificationData = new BuyItemNotificationData()
                    {
                        Item = item,
                        MaxBuyAmount = maxStack,
                        SellerId = sellerId,
                        BasicPrice = price as IPrice,
                        BuyCommandAddedCallback = callback
                    };

                    _bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(BuyItemNotification), new NotificationButton[0], notificationData)));

                }
                else
                {
                    _bus.Publish(new ShowTextMessage(this, Loca.Get("popup_buy_inventory_full_text"), Loca.Get("popup_buy_inventory_full_title"),"fehlt"));
                }
            }

        }
    }
}
