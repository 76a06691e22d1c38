/*
 * Drop target for one inventory slot dragged onto another; SlotViewModel.Slot is this handler's
 * own slot and the parameter is the dropped slot. An item with SubInventoryProductData is called a
 * bag below. MayDrop combines lock, sub-inventory, warehouse and category checks, and may open the
 * sub-inventory view of a bag in this slot while something hovers over it. InternalDrop repeats
 * the sub-inventory and warehouse checks and may redirect the target into a fitting slot of that
 * bag. It then sends SlotDroppedOnSlot upwards with the dropped slot as SlotFrom and the target as
 * SlotTo.
 */
using System;
using System.Collections;
using System.Linq;
using GalsaNia.Code.Scripts.DebugOnScreen;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class SlotDroppedOnSlot
    {
        public IInventorySlot SlotFrom;
        public IInventorySlot SlotTo;
    }

    public class DropSlotOnSlotHandler : DropHandler<IInventorySlot>, IDebugOnScreenProvider
    {
        public InventorySlotViewModel SlotViewModel;

        /// <summary>
        /// Seconds of hovering before the sub-inventory opens, and the grace time after hovering
        /// stops before it closes; as public fields they can be set in the Unity inspector.
        /// </summary>
        public float OpenBagDelay = 0.4f;
        public float CloseBagDelay = 0.2f;

        #region exit

        protected override void InternalPointerExit(PointerEventData eventData)
        {
            base.InternalPointerExit(eventData);
            // don't close here, as it gets fired even if user moves the droped EquipableItem into the subinventory
        }

        #endregion

        protected override bool MayDrop(IInventorySlot slot)
        {
            if (MayToggleSubInventory())
            {
                StartCoroutine(ToggleSubInventory());
            }
            
            // Every check is stored before combining, so all of them run on each call even after
            // one has failed.
            var result = base.MayDrop(slot);
            var locked = SlotViewModel.Slot.Locked;
            var checkSubInventory = CheckSubInventory(slot);
            var checkWarehouse = CheckWarehouse(slot);
            var isAllowed = CheckAgainst(slot);
            var overAllResult = result && !locked && checkSubInventory && checkWarehouse && isAllowed;
            return overAllResult;
        }

        bool MayToggleSubInventory()
        {
            // True when this slot holds a bag, lies in neither a VOSubInventory nor a VOWarehouse,
            // and its sub-inventory view is not shown yet.
            var fromIsSubInventory = (SlotViewModel.Slot.Item != null) && SlotViewModel.Slot.Item.HasExtensionData<SubInventoryProductData>();
            var toInventoryIsNotSubInventory = !(SlotViewModel.Slot.Inventory is VOSubInventory);
            var toInventoryIsNotWarehouse = !(SlotViewModel.Slot.Inventory is VOWarehouse);
            var subInventoryIsNotVisible = !SlotViewModel.SubInventory.gameObject.activeSelf;
            
            return fromIsSubInventory && toInventoryIsNotSubInventory && toInventoryIsNotWarehouse && subInventoryIsNotVisible;
        }
        
        IEnumerator ToggleSubInventory()
        {
            // Opens the view only if something still hovers after OpenBagDelay. It then waits
            // frame by frame until hovering stops, waits CloseBagDelay, and starts over if
            // hovering resumed, so it closes only after a full CloseBagDelay without hovering. The
            // close also runs when the view was never opened.
            yield return new WaitForSeconds(OpenBagDelay);
            if (ItemIsHovering())
            {
                SlotViewModel.ToggleSubInventory(true);
            }
            do
            {
                do
                {
                    yield return new WaitForEndOfFrame();
                }
                while (ItemIsHovering());
                yield return new WaitForSeconds(CloseBagDelay);
            }
            while (ItemIsHovering());
            SlotViewModel.ToggleSubInventory(false);
        }

        bool ItemIsHovering()
        {
            // Hovering is read from whether the drag-drop highlight object is active.
            return DragDropHighlighting.gameObject.activeSelf;
        }

        bool CheckAgainst(IInventorySlot slot)
        {
            var product = SlotViewModel.Slot.Item;
            if (product != null)
            {
                // The category test applies only when the dropped slot has categories; a slot
                // without any passes here.
                var allowPlacementInWrongBags = slot.Categories.Count() > 0;
                if ( allowPlacementInWrongBags )
                {
                    bool subProductNotFitInTargetInventory = false;
                    var fromProductCategories = product.ProductTemplate.Categories;
                    // Every category of this slot's item must be among the dropped slot's
                    // categories. An item in categories A and B against a slot allowing only A
                    // fails on B.
                    foreach(var category in fromProductCategories)
                    {    
                        if (!slot.Categories.Contains(category))
                        {
                            subProductNotFitInTargetInventory = true;
                            break;
                        }
                    }   

                    
                    // A mismatch is still accepted when this slot's item is a bag whose
                    // sub-inventory takes the dropped slot's item.
                    if (subProductNotFitInTargetInventory && product.HasExtensionData<SubInventoryProductData>())
                    {
                        var fromProductSubInventory = product.GetExtensionData<SubInventoryProductData>().SubInventory as VOSubInventory;
                        var accept = fromProductSubInventory.MayInsert(slot.Item, true);
                        if (accept)
                        {
                            return true;        
                        }
                    }

                    return !subProductNotFitInTargetInventory;
                }
            }   

            return true;     
        }

        bool CheckWarehouse(IInventorySlot slot)
        {
            var fromProduct = SlotViewModel.Slot.Item;
            var toProduct = slot.Item;

            // In this check a bag counts only when its sub-inventory is not empty.
            var fromIsSubInventory = (fromProduct != null) && fromProduct.HasExtensionData<SubInventoryProductData>() && !fromProduct.GetExtensionData<SubInventoryProductData>().IsEmpty();
            var toIsSubInventory = (toProduct != null) && toProduct.HasExtensionData<SubInventoryProductData>() && !toProduct.GetExtensionData<SubInventoryProductData>().IsEmpty();

            var warehouseFrom = SlotViewModel.Slot.Inventory as VOWarehouse;
            var warehouseTo = slot.Inventory as VOWarehouse;

            // When this slot is in a warehouse, only a dropped slot holding a filled bag is
            // refused.
            if (warehouseFrom != null)
            {
                //don't move filled sub-inventories from warehouse to char's inventory
                if(toIsSubInventory)
                {
                    return false;
                }
                return true;
            }
            if (warehouseTo != null)
            {
                // When the dropped slot is in a warehouse and this slot holds a filled bag, that
                // bag's sub-inventory decides about the dropped item.
                if (fromIsSubInventory)
                {
                    var fromProductSubInventory = fromProduct.GetExtensionData<SubInventoryProductData>().SubInventory as VOSubInventory;
                    return fromProductSubInventory.MayInsert(toProduct, true);
                }

                return true;
            }

            return true;
        }
        
        bool CheckSubInventory(IInventorySlot slot)
        {
            var fromProduct = SlotViewModel.Slot.Item;
            var toProduct = slot.Item;

            // if you drop on the slot you dragged from
            if (fromProduct == toProduct)
            {
                // This also refuses when both slots are empty, since two nulls compare equal.
                return false;
            }
            
            var fromIsSubInventory = (fromProduct != null) && fromProduct.HasExtensionData<SubInventoryProductData>() && !fromProduct.GetExtensionData<SubInventoryProductData>().IsEmpty();
            var toIsSubInventory = (toProduct != null) && toProduct.HasExtensionData<SubInventoryProductData>() && !toProduct.GetExtensionData<SubInventoryProductData>().IsEmpty();

            var subInventoryTo = SlotViewModel.Slot.Inventory as VOSubInventory;
            var subInventoryFrom = slot.Inventory as VOSubInventory;

            // With this slot empty and the dropped item not a filled bag, only a VOSubInventory
            // holding this slot can refuse, through MayInsert.
            if (fromProduct == null && !toIsSubInventory)
            {
                if (subInventoryTo != null)
                {
                    return subInventoryTo.MayInsert(toProduct, true);
                }
                return true;
            }
            
            // Any other drop onto a slot inside a VOSubInventory refuses filled bags and leaves
            // the rest to that sub-inventory.
            if (subInventoryTo != null)
            {

                return !toIsSubInventory && subInventoryTo.MayInsert(slot.Item);
            }
            
            if (fromIsSubInventory)
            {
                var fromProductSubInventory = fromProduct.GetExtensionData<SubInventoryProductData>().SubInventory as VOSubInventory;
                // A slot of this item's own sub-inventory cannot be dropped onto the bag that
                // holds it.
                if (fromProductSubInventory.Slots.Contains(slot))
                {
                    return false;
                }
                if (subInventoryFrom != null)
                {
                    return fromProductSubInventory.MayInsert(toProduct, true);
                }
            }
            else
            {

                // Otherwise the VOSubInventory of the dropped slot decides whether it may take
                // this slot's item.
                if (subInventoryFrom != null)
                {
                    return subInventoryFrom.MayInsert(fromProduct);
                }

                
            }

            
            return true;
        }

        protected override void InternalDrop(IInventorySlot droppedObject)
        {
            if (Action != null)
            {

            var from = SlotViewModel.Slot;
            
            // The checks run again at drop time; if either fails, no redirect happens and the
            // message still names this handler's slot as the target.
            if (CheckSubInventory(droppedObject) && CheckWarehouse(droppedObject))
            {
                var fromProduct = SlotViewModel.Slot.Item;
                var toProduct = droppedObject.Item;
                // Unlike the checks above, a bag counts here whether or not its sub-inventory is
                // empty.
                var fromIsSubInventory = (fromProduct != null) && fromProduct.HasExtensionData<SubInventoryProductData>();
                var toIsSubInventory = (toProduct != null) && toProduct.HasExtensionData<SubInventoryProductData>();

                var fromIsSubInventoryEmpty = !fromIsSubInventory || fromProduct.GetExtensionData<SubInventoryProductData>().IsEmpty();
                var toIsSubInventoryEmpty = !toIsSubInventory || toProduct.GetExtensionData<SubInventoryProductData>().IsEmpty();

                var isSubInventory = SlotViewModel.Slot.Inventory as VOSubInventory;
                var isWarehouse = SlotViewModel as WarehouseSlotViewModel;
                
                // the slot holds a sub-inventory and the dropped item is no filled sub-inventory, so it goes into the first fitting slot of the sub-inventory
                if(fromIsSubInventory &&  toIsSubInventoryEmpty && isSubInventory == null && isWarehouse == null)
                {
                    // Bag slots are tried in order; an empty one, or one with room for the dropped
                    // item's whole count, becomes the target. Dropping 5 units where the first
                    // slot has room for 2 and the second is empty picks the second; if none fits,
                    // the target stays this slot.
                    foreach(var slotA in SlotViewModel.Slot.Item.GetExtensionData<SubInventoryProductData>().SubInventory.Slots)
                    {
                        if (slotA.Item == null || slotA.GetSpaceForProduct(droppedObject.Item.ProductTemplate) >= droppedObject.Item.Count)
                        {
                            from = slotA;
                            break;
                        }
                    }
                }
            }
            

            if (SlotViewModel != null)
            {
                gameObject.SendMessageUpwards(Action, new SlotDroppedOnSlot{SlotFrom = droppedObject, SlotTo = from});
            }
            }
        }

        /// <summary>
        /// Contributes no on-screen debug text.
        /// </summary>
        public string GetInfo()
        {
            return string.Empty;
        }
    }
}
