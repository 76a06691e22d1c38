/*
 * Drop target for a single product on an inventory slot: MayDrop decides whether the drop is
 * accepted, and InternalDrop forwards a ProductDroppedOnSlot payload to the Action method on this
 * object and its parents.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Items.Products.DragDrop;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class ProductDroppedOnSlot
    {
        public IInventorySlot Slot;
        public IUserProduct Product;
    }

    
    /// <summary>
    /// Eventhandler when product item is dropped ontop of a slot.
    /// </summary>
    public class DropProductOnSlotHandler : DropProductHandler
    {

        public InventorySlotViewModel SlotViewModel;
        
        
        protected override bool MayDrop(IUserProduct product)
        {
            // Besides the base rules, the slot must be unlocked and pass CheckInventory, so drops
            // succeed only on slots of a VOSubInventory that lets the product in.
            return base.MayDrop(product) && !SlotViewModel.Slot.Locked && CheckInventory(product);
        }
        
        /// <summary>
        /// Only allow drop into a sub-inventory, for products which have SubInventoryProductData
        /// </summary>
        private bool CheckInventory(IUserProduct product)
        {
            // Rejects unless both hold: the slot's inventory is a VOSubInventory and the product
            // carries SubInventoryProductData; the type test below therefore always succeeds.
            if (!(SlotViewModel.Slot.Inventory is VOSubInventory) || !product.HasExtensionData<SubInventoryProductData>())
            {
                return false;
            }

            
            if (SlotViewModel.Slot.Inventory is VOSubInventory)
            {
                VOSubInventory subInventory = SlotViewModel.Slot.Inventory as VOSubInventory;
                if (!subInventory.MayInsert(product))
                {
                    return false;
                }
            }

            return true;
        }

        protected override void InternalDrop(IUserProduct droppedObject)
        {
            if (Action != null && SlotViewModel != null)
            {
                // SendMessageUpwards calls the method named by Action on this GameObject and its
                // ancestors.
                gameObject.SendMessageUpwards(Action, new ProductDroppedOnSlot{Product = droppedObject, Slot = SlotViewModel.Slot});
            }
        }
    }
}
