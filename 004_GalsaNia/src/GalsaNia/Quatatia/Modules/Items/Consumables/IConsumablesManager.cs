using Com.Gardanix.GalsaNia.Components;
using Newtonsoft.Json.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Involvement;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.State;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Consumables
{
    /// <summary>
    /// Consumes the item held in an inventory slot.
    /// </summary>
    public interface IConsumablesManager
    {
        void Consume(IInventorySlot slot);
    }
}
