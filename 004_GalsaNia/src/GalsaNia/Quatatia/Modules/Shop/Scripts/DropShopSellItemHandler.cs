/*
 * Drop target that accepts any dragged sell-list entry and sends it back to the inventory.
 */
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Items.Products.Shop;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{
    public class DropShopSellItemHandler : DropHandler<ShopSellItemViewModel>
    {

        protected override bool MayDrop(ShopSellItemViewModel item)
        {
            return true;
        }

        protected override void InternalDrop(ShopSellItemViewModel item)
        {
            item.ReturnToInventory();
        }
    }
}
