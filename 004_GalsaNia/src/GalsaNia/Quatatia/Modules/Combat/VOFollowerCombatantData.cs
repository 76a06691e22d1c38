/*
 * Follower data adds a maximum energy read from "max_energy". Because it implements
 * ICombatantEnergy, the equippable provider keeps the base animation suffix for followers.
 */
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Inventory;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Combat
{
	public class VOFollowerCombatantData : VOEquippableCombatantData, ICombatantEnergy
	{
		[JsonProperty("max_energy")]
		public float MaxEnergy { get; set; }
	}
}
