/*
 * Orders backpack shop items by price per slot when both use the same currency. When the
 * currencies differ, items priced in premium currency come after.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Shop;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Inventory.Scripts
{
    public class SubInventoryProductShopComparer : IComparer<IShopItem>
    {
        public int Compare(IShopItem shopitemA, IShopItem shopitemB)
        {
            SubInventoryProductTemplate tmplA = (shopitemA as ProductShopInfo).ProductTemplate.GetExtensionData<SubInventoryProductTemplate>();
            SubInventoryProductTemplate tmplB = (shopitemB as ProductShopInfo).ProductTemplate.GetExtensionData<SubInventoryProductTemplate>();

            VOPrice priceA = (tmplA.ProductTemplate.GetExtensionData<IShopItem>().Price as VOPrice);
            VOPrice priceB = (tmplB.ProductTemplate.GetExtensionData<IShopItem>().Price as VOPrice);

            if (priceA.Currency == priceB.Currency)
            {
                // Price per slot in tenths, truncated. Example: 100 for 8 slots gives 125, and 60
                // for 4 slots gives 150. The result is -25, so the first backpack sorts first.
                int priceSlotA = (int)((float)priceA.Amount / tmplA.Size * 10);
                int priceSlotB = (int)((float)priceB.Amount / tmplB.Size * 10);

                return priceSlotA - priceSlotB;
            }

            // With differing currencies, a premium A sorts after B. Any other mismatch puts A
            // first.
            if (priceA.Currency == Quatatia.Payment.Currency.Premium)
                return 1;

            return -1;
        }
    }

}
