/*
 * Generation settings for InhabitantsInParkCondition: minimum and maximum inhabitant counts read
 * from the min_inhabitants and max_inhabitants JSON fields.
 */
using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	[ConditionGenerator (typeof (InhabitantsInParkCondition))]
	public class GeneratableInhabitantsInParkCondition : VOGeneratableCondition
	{
		[Newtonsoft.Json.JsonProperty ("min_inhabitants")]
		public int MinInhabitans{ get; set;}

		[Newtonsoft.Json.JsonProperty ("max_inhabitants")]
		public int MaxInhabitants{ get; set;}	
	}
}
