/*
 * Orders shop items with unlocked items before locked ones. Unlocked items sort by descending
 * MinLevel and locked items by ascending MinLevel; equal levels compare as 0.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Shop
{
	public class ShopItemComparer : IComparer<IShopItem>
	{
		public ShopItemComparer()
		{
            
		}

        public int Compare(IShopItem itemA, IShopItem itemB)
        {
            if(itemA.Locked != itemB.Locked)
            {
                return itemA.Locked ? 1 : -1;
            }
            else
            {
                // Example: unlocked levels 3 and 5 sort as 5, 3; locked levels 3 and 5 sort as 3,
                // 5.
                if (itemA.MinLevel > itemB.MinLevel)
                {
                    return itemA.Locked ? 1 : -1;
                }
                else if (itemA.MinLevel < itemB.MinLevel)
                {
                    return itemA.Locked ? -1 : 1;
                }
                else
                {
                    return 0; 

                }
            }
		
        }
    }
}
