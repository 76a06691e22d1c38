/*
 * Opens the inventory expansion window by publishing a Navigate message on the bus, shown as an
 * overlay with balance and inventory. It carries a shop window action and merchant music, and
 * leaves the context menu visible.
 */
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Modules.Inventory.Scripts;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class ExpandInventoryWidget : ViewModelBehavior
    {
        public void ExpandInventory()
        {
            var action = new ShopWindowAction("no_char_inventory_expansion");
            _bus.Publish(new Navigate(this, typeof(InventoryExpansionWindow), NavigateAction.Show,
                WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowInventory, action)
            {HideContextMenu= false, Music = "merchant"});
        }
        
    }
}
