/*
 * Holds one combat stat type and value from JSON and builds the icon and localisation keys from
 * the lower-cased type name, for example stat_x and combat_stat_x_name.
 */
using System;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Combat.Stats {

	[Serializable]
	public class CombatStat {
		[JsonProperty("type")]
		public StatType Type { get; set; }	

		[JsonProperty("value")]
		public int Value { get; set; }

		public static string GetIcon(StatType type) {
			return "stat_" + type.ToString().ToLower();
		}

		public static string GetName(StatType type) {
			return Loca.Get("combat_stat_" + type.ToString().ToLower() + "_name");
		}
	}

}
