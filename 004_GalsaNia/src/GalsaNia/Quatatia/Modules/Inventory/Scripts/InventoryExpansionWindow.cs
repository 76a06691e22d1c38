/*
 * Shop window for backpacks. It always shows the buy list, orders items with the sub-inventory
 * comparer and marks the first buy item as the best price on each row.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Scripts;

namespace GalsaNia.Quatatia.Modules.Inventory.Scripts
{
    public class InventoryExpansionWindow : ShopWindow
    {
        public override void ShowBuyList()
        {
            // Shows the buy list and its pager without any condition.
            BuyListPager.SetActive(true);
            BuyList.SetActive(true);
        }

        protected override IComparer<IShopItem> GetShopComparer()
        {
            // Sorts by price per slot, with premium-currency items after others.
            return new SubInventoryProductShopComparer();
        }

        protected override void UpdateItem(Quatatia.Modules.Shop.Scripts.ShopItemViewModel vm, IShopItem data, int index)
        {
            base.UpdateItem(vm, data, index);
            BackpackShopItemExtension cmp = vm.GetComponent<BackpackShopItemExtension>();
            cmp.Item = data;
            // Only the item at position 0 of _buyItems gets the best-price flag.
            cmp.IsBestPrice = data == _buyItems.ElementAt(0);
        }

        protected override void ResetItem(ShopItemViewModel vm, int index)
        {
            // Clears the extension so a recycled row does not keep the previous item or flag.
            base.ResetItem(vm, index);

            BackpackShopItemExtension cmp = vm.GetComponent<BackpackShopItemExtension>();
            cmp.Item = null;
            cmp.IsBestPrice = false;
        }
    } 
}
