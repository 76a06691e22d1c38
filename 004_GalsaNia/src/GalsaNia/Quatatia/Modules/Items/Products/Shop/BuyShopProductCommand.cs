/*
 * Buys a shop product and puts it into the player's inventory. ExecuteCommand first runs the base
 * purchase step. It then asks the inventory manager which slots can take the bought amount of the
 * product's template, fills those slots and publishes one flying-sprite effect per slot. The
 * chosen slots stay in _slotsToUpdate, and AddTransferData reads them again to report each slot's
 * id and added amount under "updated_slots". ExecuteCommand must therefore run before the transfer
 * data is built.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Commands;
using GalsaNia.Quatatia.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products.Shop
{
    public class BuyShopProductCommand : BuyItemCommand
    {
        private IInventoryManager _inventory;

        /// <summary>
        /// Set only in ExecuteCommand and null until then, so AddTransferData's foreach would fail
        /// if it ran first.
        /// </summary>
        private IEnumerable<InventorySlotUpdateInfo> _slotsToUpdate;

        public BuyShopProductCommand(IShopItem item, uint amount, string seller, IPrice modifiedPrice = null) : base(item, amount, seller, modifiedPrice)
        {
            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();

            ProductShopInfo ps = (ProductShopInfo) _item;
            // Slots are chosen before anything is added, so the fit is computed against the
            // inventory as it stood before this purchase.
            _slotsToUpdate = _inventory.GetFittingSlots(ps.ProductTemplate, (int) _amount);

            // add product to inventory
            AddItemsToInventory();
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);

            List<InventorySlotUpdateData> updates = new List<InventorySlotUpdateData>();
            foreach (var update in _slotsToUpdate)
            {
                updates.Add(new InventorySlotUpdateData()
                {
                    Amount = update.Amount,
                    SlotId = update.Slot.Id
                });
            }

            data.Add("updated_slots", updates);
        }

        private void AddItemsToInventory()
        {
            // Every effect starts at the overlay parent's position and flies to the slot's widget
            // position.
            RectTransform overlayParent = (RectTransform) EffectManager.Instance.OverlayParent.transform;
            var center = overlayParent.position;
            foreach (var slotInfo in _slotsToUpdate)
            {
                _inventory.AddItemToSlot(slotInfo.Slot, _item.Id, slotInfo.Amount, null);
                MoveSpriteVisualEffect effect = new MoveSpriteVisualEffect(
                    ProductUtils.GetProductImageSprite(_productManager.GetTemplate((string) _item.Id)),
                    center,
                    InventoryWidget.Instance.GetSlotPosition(slotInfo.Slot),
                    EffectLayer.Overlay,
                    "DroppedResourceEffect");

                _messageBus.Publish(new EffectMessage(this, effect));
            }
        }
    }
}
