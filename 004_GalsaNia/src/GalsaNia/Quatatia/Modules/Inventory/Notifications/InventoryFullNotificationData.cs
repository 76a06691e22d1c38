/*
 * Input for InventoryFullNotification: texts, the collect command to run on confirm and the
 * products waiting to be added.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Inventory.Notifications
{
    public class InventoryFullNotificationData : INotificationData
    {
        public string Title { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// Run by the popup with the slot updates computed when the player confirms.
        /// </summary>
        public CollectProductCommand CommandToExecute { get; set; }

        public IEnumerable<ProductToAdd> ProductsToAdd { get; set; }

        /// <summary>
        /// Shows the popup as an overlay together with the inventory.
        /// </summary>
        public WindowMode WindowMode => WindowMode.ShowOverlay | global::WindowMode.ShowInventory;

        public PopupPriority Priority => PopupPriority.PRIORITY_NORMAL;

        public PopupFlag PopupFlags { get; set; }
    }
}
