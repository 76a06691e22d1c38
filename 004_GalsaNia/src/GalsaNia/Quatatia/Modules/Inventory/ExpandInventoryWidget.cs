using GalsaNia.Quatatia.Scripts;
using GalsaNia.Quatatia.Modules.Camera;
using GalsaNia.Quatatia.Modules.Character.Scripts;
using GalsaNia.Quatatia.Modules.Dialog;
using GalsaNia.Quatatia.Modules.Objects;
using GalsaNia.Quatatia.Modules.Park;
using GalsaNia.Quatatia.Modules.Quest.Messages;
using GalsaNia.Quatatia.Modules.Quest.ValueObjects;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Modules.Skaters.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Events;
using GalsaNia.Quatatia.Modules.Quest;
using GalsaNia.Quatatia.Modules.Time.Scripts;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Modules.Inventory.Scripts;
using GalsaNia.Quatatia.Modules.CharacterCreator.Scripts;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    /// <summary>
    /// Opens the inventory expansion shop with balance and inventory shown, the context menu kept
    /// and merchant music playing.
    /// </summary>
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
