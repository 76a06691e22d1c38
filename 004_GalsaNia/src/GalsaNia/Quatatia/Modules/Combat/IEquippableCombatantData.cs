/*
 * Combatant data that also enumerates IInventorySlot entries for equipment.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Combat
{
	public interface IEquippableCombatantData : ICombatantData
	{
        IEnumerable<IInventorySlot> EquipmentSlots { get; }
    }
}
