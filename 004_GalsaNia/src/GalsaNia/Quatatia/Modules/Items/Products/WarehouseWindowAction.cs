/*
 * Window parameters for WarehouseWindow: slots to show instead of the warehouse when not null,
 * whether upgrade slots are appended, and an optional title key that replaces the default title.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class WarehouseWindowAction : BaseWindowAction
    {
        public WarehouseWindowAction(IEnumerable<IInventorySlot> slots, bool showupgrades = true, string titlekey = null)
        {
            Slots = slots;
            ShowUpgrades = showupgrades;
            TitleKey = titlekey;
        }

        public bool ShowUpgrades { get; private set; }
        public string TitleKey { get; private set; }
        public IEnumerable<IInventorySlot> Slots { get; private set; }
    }
}
