/*
 * Accepts a dropped slot for selling only when it holds an item whose template has shop data with
 * a sell price above zero.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Shop;

namespace GalsaNia.Quatatia.Modules.Items.Products.Scripts
{
    public class SellInventorySlotHandler : DropHandler<IInventorySlot>
    {
        protected override bool MayDrop(IInventorySlot droppedObject)
        {
            if (droppedObject.Item == null || !droppedObject.Item.ProductTemplate.HasExtensionData<IShopItem>() || droppedObject.Item.ProductTemplate.GetExtensionData<IShopItem>().SellPrice <= 0)
            {
                return false;
            }

            return true;
        }
    }
}
