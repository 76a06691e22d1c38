/*
 * Shop entry add-on for backpacks. It shows the bought sub-inventory's slot count and an optional
 * best-price flag, and redraws whenever either value is set.
 */
using GalsaNia.Quatatia.Modules.Items.Products.Shop;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Inventory.Scripts
{
    public class BackpackShopItemExtension : MonoBehaviour
    {

            private bool _isBestPrice;
            

            public Text Description;
            public GameObject BestPriceFlag;

            private IShopItem _item { get; set; }

            /// <summary>
            /// Assigning an item, or null, triggers a redraw.
            /// </summary>
            public IShopItem Item
            {
                get { return _item;}
                set
                {
                    _item = value;
                    Refresh();
                }
            }

            public bool IsBestPrice
            {
                get { return _isBestPrice; }
                // Also redraws, so the setting order of Item and IsBestPrice does not matter.
                set {
                    _isBestPrice = value;
                    Refresh();
                }
            }

            public void Refresh()
            {
                // With no item, the flag is hidden and the description cleared, whatever
                // IsBestPrice holds.
                if (Item == null)
                {
                
                    BestPriceFlag.SetActiveWithCheck(false);
                    Description.text = string.Empty;
                    return;
                }
                BestPriceFlag.SetActiveWithCheck(_isBestPrice);
                // Reads the slot count from the sub-inventory extension of the shop item's product
                // template. This requires the item to be a ProductShopInfo.
                var size = (_item as ProductShopInfo).ProductTemplate.GetExtensionData<SubInventoryProductTemplate>().Size;
                Description.text = Loca.Get("backpack_discription_short", "amount", size.ToString());
            }

    }
}
