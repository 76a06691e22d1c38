/*
 * Consumption is driven by an inventory slot, not a product id, and Consume returns nothing.
 */
using Newtonsoft.Json.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Inventory;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Consumables
{
    public interface IConsumablesManager
    {
        void Consume(IInventorySlot slot);
    }
}
