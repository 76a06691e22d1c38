/*
 * Shows one warehouse slot in one of two modes, chosen on each refresh by the slot's runtime type.
 * An ordinary slot shows the item's price when its template has shop data. A premium upgrade slot
 * shows a locked premium icon with the next expansion price from VOWarehouse. Selecting the
 * upgrade slot opens a confirmation popup, and its accept callback sends an ExpandWarehouseRequest
 * to the payment manager.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.Convertibles;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Items.Products.Shop;
using GalsaNia.Quatatia.Modules.Animals.Production;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class WarehouseSlotViewModel : InventorySlotViewModel
    {
        public PriceDisplayConfig PriceDisplay;


        protected override void Refresh()
        {
            base.Refresh();

            if (Slot == null)
                return;

            // Slots of any other type keep whatever the base refresh set.
            if (Slot is VOInventorySlot)
            {
                SetStandard();
            }
            else if (Slot is VOPremiumUpgradeSlot)
            {
                SetPremiumUpgrade();
            }
        }

        void SetStandard()
        {
            if (PriceDisplay != null)
            {
                if (Slot.Item != null && Slot.Item.ProductTemplate.HasExtensionData<ProductShopInfo>())
                {
                    PriceDisplay.gameObject.SetActive(true);
                    var shopInfo = Slot.Item.ProductTemplate.GetExtensionData<ProductShopInfo>();
                    // A positive SellPrice wins: SellPrice 12 shows 12 in the default currency,
                    // while 0 falls back to shopInfo.Price.
                    PriceDisplay.Price = shopInfo.SellPrice > 0 ? new VOPrice(shopInfo.SellPrice, Currency.Default) : shopInfo.Price;
                }
                else
                {
                    PriceDisplay.gameObject.SetActive(false);
                }
            }

            if (ItemCompletableEffect != null)
            {
                ItemCompletableEffect.gameObject.SetActive(false);
            }
        }

        public void SetPremiumUpgrade()
        {
            if (Image != null)
            {
                Image.gameObject.SetActive(true);
                Image.Image.gameObject.SetActive(true);
                Image.Image.sprite = IconUtils.GetIcon("icon_currency_premium");
                // With raycastTarget off, the icon no longer catches UI raycasts, so clicks reach
                // what lies beneath it.
                Image.Image.raycastTarget = false;
            }

            if (Locked != null)
            {
                Locked.gameObject.SetActive(true);
            }

            if (Toggle != null)
            {
                Toggle.interactable = true;
            }

            if (PriceDisplay != null)
            {
                PriceDisplay.gameObject.SetActive(true);
                // Expects the slot's inventory to be a VOWarehouse; for any other type the as cast
                // gives null and this call throws.
                PriceDisplay.Price = (Slot.Inventory as VOWarehouse).GetNextUpgradePrice();
            }
        }

        public override void OnToggleChanged(bool selected)
        {
            if (Slot is VOInventorySlot)
            {
                // Conversion does not check selected, so it runs on deselect as well as on select.
                if (_subInventory != null && SubInventory != null)
                {
                    SubInventory.gameObject.SetActive(selected);
                }
                else if (Slot != null && Slot.Item != null && Slot.Item.ProductTemplate.HasExtensionData<ConvertibleProductExtension>())
                {
                    _serviceLocator.GetService<IProductConverterManager>().ConvertProduct(Slot);
                }
            }
            else if (Slot is VOPremiumUpgradeSlot && selected)
            {
                // Cleared at once so the upgrade slot does not stay selected; the request then
                // reuses the price that SetPremiumUpgrade put on PriceDisplay.
                Toggle.isOn = false;

                var request = new ExpandWarehouseRequest(PriceDisplay.Price as VOPrice, Slot.Inventory as VOWarehouse);
                request.ShowConfirmationPopup(Loca.Get("popup_expand_warehouse_title"),
                    Loca.Get("popup_expand_warehouse_content"), (INotification item) =>
                    {
                        _serviceLocator.GetService<IPaymentManager>().ExecuteRequest(request);
                    }, "icon_currency_premium", null, "alert_button_yes");
            }
        }
    }
}
