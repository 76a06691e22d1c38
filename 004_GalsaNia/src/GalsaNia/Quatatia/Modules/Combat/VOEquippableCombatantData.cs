/*
 * Combatant data with equipment slots read from "equipment_slots". The interface view returns the
 * same array, typed as inventory slots.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Inventory;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Combat
{
	public class VOEquippableCombatantData : VOCombatantData, ICombatantData, IEquippableCombatantData
	{
		[JsonProperty("equipment_slots")]
		public VOEquipmentSlot[] EquipmentSlots { get; set; }

		IEnumerable<IInventorySlot> IEquippableCombatantData.EquipmentSlots
		{
			get
			{
				return EquipmentSlots;
			}
		}
	}
}
