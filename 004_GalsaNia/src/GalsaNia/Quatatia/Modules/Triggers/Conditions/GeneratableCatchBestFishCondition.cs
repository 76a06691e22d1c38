/*
 * Marked through ConditionGenerator as producing CatchBestFishCondition. TopX is serialized as
 * "range". DefaultValue is metadata only and does not set the property.
 */
using System.ComponentModel;
using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	[ConditionGenerator(typeof(CatchBestFishCondition))]
	public class GeneratableCatchBestFishCondition : VOGeneratableCondition
	{
		[JsonProperty("range")]
		[Description("One of the newest X fishes gets selected.")]
		[DefaultValue(3)]
		public int TopX { get; set; }
	}
}
