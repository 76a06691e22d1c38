/*
 * A shop drop target that accepts an inventory slot only when three things hold. The slot must
 * hold an item. Any sub-inventory on that item must be empty. The item's template must have shop
 * data with a non-zero sell price. An accepted drop is forwarded upward as the message named by
 * Action.
 */
using System.Linq;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{
	public class DropProductOnShopHandler : DropHandler<IInventorySlot>
	{
		protected override bool MayDrop(IInventorySlot slot)
		{
            if (slot.Item == null) return false;
            var subInv = slot.Item.GetExtensionData<SubInventoryProductData>();
            if (subInv != null)
            {
                // Any occupied sub-inventory slot blocks the drop.
                if (subInv.SubInventory.Slots.Any(e=>e.Item!=null))
                {
                    return false;
                }
            }
			var item = slot.Item.ProductTemplate.GetExtensionData<IShopItem>();
			return (item != null) && (item.SellPrice != 0);
		}

		protected override void InternalDrop(IInventorySlot droppedObject)
		{
            if (Action != null)
			{
				SendMessageUpwards(Action, droppedObject);
			}
		}
	}
}
