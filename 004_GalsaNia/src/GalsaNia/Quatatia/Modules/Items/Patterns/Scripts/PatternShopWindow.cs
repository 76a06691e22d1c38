/*
 * Pattern shop window that lists the pattern products of one PatternCategory in a swipe list.
 * Toggles choose the category and the title. Each list cell is a PatternShopItemViewModel filled
 * through UpdateItem, which also sets the cell's lock state from the pattern manager. Buying goes
 * through OnPatternSelected, reached either from a cell's selection or from a BuyItemMessage for
 * an unlocked pattern, and shows either a buy popup capped by free inventory space or an
 * inventory-full message. Init relies on the content provider created in OnAwake and the pattern
 * manager fetched in registerServices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Messages;
using GalsaNia.Quatatia.Modules.Shop.Notifications;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Patterns.Scripts
{
    public class PatternShopWindow : BaseWindow
    {
        public SwipeListConfig SwipeListConfig;
        public Text Title;
        /// <summary>
        /// Each entry ties a UI toggle to the category it shows and to the localization key of the
        /// title.
        /// </summary>
        public PatternToggle[] Toggles;

        private SwipeListContentProvider<PatternShopItemViewModel, IProductTemplate> _pageContentProvider;
        private IEnumerable<PatternCategory> _filteredCategories = new List<PatternCategory>();

        private IPatternManager _patternManager;
        private IInventoryManager _inventory;
        private IProductManager _productManager;
        private IShopManager _shopManager;

        [Serializable]
        public class PatternToggle
        {
            public Toggle Toggle;
            public PatternCategory Filter;
            public string Loca;
        }

        public override void OnAwake()
        {
            base.OnAwake();

            // The provider is created only once, even if OnAwake runs again.
            if (_pageContentProvider == null)
            {
                _pageContentProvider = new SwipeListContentProvider<PatternShopItemViewModel, IProductTemplate>(SwipeListConfig)
                {
                    UpdateDelegate = UpdateItem,
                    ResetDelegate = ResetItem
                };
            }
        }

        protected override void registerServices()
        {
            base.registerServices();

            _patternManager = _serviceLocator.GetService<IPatternManager>(); 
           _inventory = _serviceLocator.GetService<IInventoryManager>();
            _productManager = _serviceLocator.GetService<IProductManager>();
            _shopManager = _serviceLocator.GetService<IShopManager>();

        }

        protected override void Init()
        {
            base.Init();

            // The window opens on the pattern category, with the matching title.
            SetFilter(PatternCategory.pattern);

            AddSubscribtionForCleanup(_bus.Subscribe<BuyItemMessage>(OnBuyItemMessage));

            
            Title.text = Loca.Get("pattern_category_pattern_name");
        }

        protected override void DeInit()
        {
            base.DeInit();
        }

        public void UseToggle(Toggle toggle)
        {
            // Only a toggle turning on changes the filter. First throws if the toggle is not
            // listed in Toggles.
            if (toggle.isOn)
            {
                var t = Toggles.First(each => each.Toggle == toggle);
                SetFilter(t.Filter);
                Title.text = Loca.Get(t.Loca);
            }
        }

        private void SetFilter(PatternCategory category)
        {
            var products = _patternManager.GetPatternProductsByCategory(category);
	        // Products are sorted by CollectNumToUnlock in ascending, stable order, so ordinary
	        // patterns (0) come first. For example, thresholds 5, 0, 2 are listed as 0, 2, 5.
	        var orderedProducts = products.OrderBy(each => each.GetExtensionData<IPatternTemplate>().CollectNumToUnlock);
            _pageContentProvider.UpdateData(orderedProducts, false);
            SwipeListConfig.UpdateDataProvider(_pageContentProvider);
        }

        private void OnBuyItemMessage(BuyItemMessage obj)
        {
            var template = _productManager.GetTemplate(obj.Item.Id);
            // A message whose id matches no template counts as locked. Only unlocked patterns go
            // on to the buy popup.
            var locked = template == null ? true : _patternManager.IsPatternLocked(template);
            if (!locked)
            {
                OnPatternSelected(obj.Item);
            }
        }

        public void OnPatternSelected(IShopItem item)
        {
            var p = _productManager.GetTemplate(item.Id);

            // The purchasable amount equals the free space the inventory reports for this product.
            var maxAmountInInventory = _inventory.GetMaxSpace(p);
            var maxBuyAmount = maxAmountInInventory;

            if (maxBuyAmount > 0)
            {
                BuyItemNotificationData data = new BuyItemNotificationData
                {
                    Item = item,
                    MaxBuyAmount = maxBuyAmount,
                    SellerId = null
                };

                // The buy popup is given no buttons here; it gets the item and the maximum amount
                // as data.
                _bus.Publish(new ShowPopupMessage(this,
                   new NotificationConfig(typeof(Notifications.BuyPatternNotification), new NotificationButton[] { }, data)));
            }
            else
            {
                _bus.Publish((ShowPopupMessage)new ShowTextMessage(this, Loca.Get("popup_buy_inventory_full_text"),
                      Loca.Get("popup_buy_inventory_full_title"), "fehlt"));
            }
        }

        public void SellItem(IInventorySlot slot)
        {
        }

        private void UpdateItem(PatternShopItemViewModel vm, IProductTemplate data, int index)
        {
            vm.Item = data;

            // Lock state is applied after Item is set, because setting Item redraws the cell. An
            // empty data entry counts as locked.
            var locked = data == null ? true : _patternManager.IsPatternLocked(data);
            if (locked)
            {
                vm.Lock();
            }
            else
            {
                vm.Unlock();
            }
        }

        private void ResetItem(PatternShopItemViewModel vm, int index)
        {
            // Clearing Item switches the cell to its empty state.
            vm.Item = null;
        }
    }
}
