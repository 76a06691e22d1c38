/*
 * Combatant data contract: a GameObjectId string, integer current and maximum health, a
 * CombatFaction, enumerable CombatStat values and an icon name, which is the only settable member.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Combat
{
	public interface ICombatantData
	{
		string GameObjectId { get; }
		int CurrentHealth { get; }
		int MaxHealth { get; }
        CombatFaction Faction { get; }
		IEnumerable<CombatStat> Stats { get; }
		string IconName { get; set; }
	}
}
