/*
 * Shows an inventory slot tooltip for the product in an equipment socket, triggering only when
 * both socket and item exist; the item is cast to VOUserProduct and wrapped in a temporary
 * VOInventorySlot.
 */
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.ToolTip;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment.Sockets {
    public class EquipmentSocketToolTipTrigger : BaseToolTipTrigger {
        public EquipmentSocketViewModel Slot;



        protected override bool MayTrigger() {
            return Slot.Socket != null && Slot.Socket.Item != null;
        }

        protected override void CreateToolTip(Vector2 position) {
            ToolTipManager.Instance.ShowToolTip(new InventorySlotToolTipConfig(new VOInventorySlot { Item = (Items.Products.VOUserProduct)Slot.Socket.Item },this), position);
        }
    }
}
