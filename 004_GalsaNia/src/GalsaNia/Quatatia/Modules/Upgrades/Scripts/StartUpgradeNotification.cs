/*
 * Popup shown before an upgrade starts. It displays the template's title with duration,
 * description, icon, required products and any non-product price. The buy button is enabled only
 * when the balance covers the price. ProcessData stores the template, module and builder, and
 * StartUpgrade closes the popup and asks the module to start the upgrade with them.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Terrain;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Upgrades.Scripts
{
    public class StartUpgradeNotification : AbstractNotification<StartUpgradeNotificationData>
    {
        public Text Title;

        public Text Description;

        public Image Icon;

        public PriceDisplayConfig BuyPrice;

        public Button BuyButton;

        private VOUpgradeTemplate _upgrade;
        private UpgradeModule _module;
        private VillagerBuilderModule _builder;
        public ListConfig ListConfig;
        private ListProvider<ProductUserCount, ProductQuantity> _pageContentProvider;

        protected override void ProcessData(StartUpgradeNotificationData data)
        {
            _upgrade = data.Upgrade;
            _module = data.UpgradeModule;
            _builder = data.Builder;

            // The list provider is created on first use and reused when the popup is filled again.
            if (_pageContentProvider == null)
            {
                _pageContentProvider = new ListProvider<ProductUserCount, ProductQuantity>(ListConfig)
                {
                    UpdateDelegate = UpdateProductQuantity
                };
            }

            Title.text = _upgrade.Translation + " - " + DateUtils.timeSpanString(_upgrade.UpgradeDuration, false);
            Description.text = _upgrade.DescriptionTranslation;
            Icon.sprite = IconUtils.GetIcon(_upgrade.Icon);
            RefreshPriceDisplays();

            // The check is for a quantity of 1; any result other than PaymentFailure.None disables
            // buying.
            PaymentFailure canBuy = ServiceLocator.Instance.GetService<IBalanceProvider>().HasSufficientBalance(_upgrade.Price, 1);
            BuyButton.interactable = canBuy == PaymentFailure.None;
        }

        private void RefreshPriceDisplays()
        {
            var productManager = ServiceLocator.Instance.GetService<IProductManager>();
            var inventoryManager = ServiceLocator.Instance.GetService<IInventoryManager>();
            // Reset first so that a price with no non-product part shows no plain price.
            BuyPrice.Price = null;

            var list = new System.Collections.Generic.List<ProductUserCount>();

            // The template price must be a VOCompositePrice, since any other type makes this cast
            // throw. Product parts go into the list, and every other part goes to BuyPrice, where
            // the last one seen wins.
            foreach (var price in ((VOCompositePrice)_upgrade.Price).Prices)
            {
                if (price is ProductPrice)
                {
                    var productPrice = (ProductPrice)price;
                    // The required amount is truncated to int and paired with the player's current
                    // inventory count of that product.
                    list.Add(new ProductUserCount() { Count = (int)price.Amount, Product = productManager.GetTemplate(productPrice.ProductId), UserCount = inventoryManager.GetProductCount(productPrice.ProductId) });
                }
                else
                {
                    BuyPrice.Price = price;
                }
            }
            _pageContentProvider.UpdateData(list);
        }

        private void UpdateProductQuantity(ProductQuantity vm, ProductUserCount data)
        {
	        // Rows hide the raw user count and highlight whether the held count is enough.
	        vm.ShowUserCount = false;
	        vm.HighlightValidCount = true;
	        vm.ProductCount = data;
        }

      
        public void StartUpgrade()
        {
            Close();
            _module.StartUpgrade(_upgrade, _builder);
        }
    }
}
