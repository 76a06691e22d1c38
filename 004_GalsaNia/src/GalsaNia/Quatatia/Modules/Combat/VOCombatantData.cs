/*
 * Serializable base data for a combatant. Health is excluded from JSON, and stats map to "stats".
 * The interface exposes that same array as a sequence.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Inventory;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Combat
{
	public class VOCombatantData : ICombatantData
	{
		[JsonIgnore]
		public int CurrentHealth { get; set; }

		[JsonIgnore]
		public int MaxHealth { get; set; }

		public CombatFaction Faction { get; set; }

		public string IconName { get; set; }

		[JsonProperty("stats")]
		public Stats.CombatStat[] Stats { get; set; }

		IEnumerable<Stats.CombatStat> ICombatantData.Stats
		{
			get
			{
				return Stats;
			}
		}

		/// <summary>
		/// Virtual so that subclasses can derive it, as enemy data does from its template id.
		/// </summary>
		public virtual string GameObjectId { get; set; }
	}
}
