/*
 * Decides whether a dragged inventory slot may be dropped on the trash. If so, it passes the slot
 * upward through Unity's SendMessageUpwards, using the handler's Action name.
 */
using System.Linq;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Inventory;
using UnityEngine;
using GalsaNia.Quatatia.Input.Scripts;

namespace GalsaNia.Quatatia.Modules.Items.Products.DragDrop
{
    public class DropInventorySlotOnTrashHandler : DropHandler<IInventorySlot>
    {
        public DropInventorySlotOnTrashHandler() : base()
        {
        }

        #region implemented abstract members of DropHandler

        protected override bool MayDrop(IInventorySlot slot)
        {
            // An empty slot has nothing to trash.
            if (slot.Item == null)
            {
                return false;
            }

            var data = slot.Item.GetExtensionData<SubInventoryProductData>();
            if (data != null) {

                // A product with a sub-inventory is refused while any of its slots still holds an
                // item.
                if (data.SubInventory.Slots.Any(e => e.Item != null)) {

                    return false;
                }
            }
            
            // Otherwise the template's MayDiscard flag decides.
            return slot.Item.ProductTemplate.MayDiscard;
        }

        protected override void InternalDrop(IInventorySlot droppedObject)
        {
            if (Action != null)
            {
                SendMessageUpwards(Action, droppedObject);
            }
        }

        #endregion
    }
}
