/*
 * Declares the contract for tool lookup: find an inventory slot whose tool suits given activity
 * types, optionally equip it, and apply wear to a tool after it is used.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;


namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
	public interface IToolsManager
	{
		IInventorySlot GetSlotForActivityType(IEnumerable<ActivityType> types);

        /// <summary>
        /// Affects equipped state.
        /// </summary>
        IInventorySlot GetAndSelectSlotForActivityTypes(IEnumerable<ActivityType> types);
        IInventorySlot GetAndSelectSlotForActivityTypes(IEnumerable<ActivityType> types, out bool isAlreadyEquipped);
        void ToolUsed(ITool tool, IInventorySlot slot, int durabilityLoss);
	}
}
