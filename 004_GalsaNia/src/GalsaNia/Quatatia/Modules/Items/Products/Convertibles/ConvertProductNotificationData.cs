/*
 * Popup data for a product conversion prompt: the standard fields plus TargetSlot, which the
 * confirm handler reads to know which slot to convert.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Park;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Inventory.Scripts;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Upgrades.Scripts;

namespace GalsaNia.Quatatia.Modules.Items.Products.Convertibles
{
    public class ConvertProductNotificationData : StandardNotificationData
    {
        public ConvertProductNotificationData()
        {
        }

        public IInventorySlot TargetSlot { get; set; }
    }
}
