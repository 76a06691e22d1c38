/*
 * Generation settings for CombatsWonCondition, linked by the ConditionGenerator attribute, giving
 * the lower and upper combats won bounds read from JSON.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {

	[ConditionGenerator(typeof(CombatsWonCondition))]
	public class GeneratableCombatsWonCondition : VOGeneratableCondition {
		
		[JsonProperty("min_combats_won")]
		public int MinCombatsWon { get; set; }
		
		[JsonProperty("max_combats_won")]
		public int MaxCombatsWon { get; set; }
	}
}
