/*
 * Holds a min and max XP amount under the JSON keys min_amount and max_amount; the ActionGenerator
 * attribute ties it to GrantXpAction.
 */
using GalsaNia.Quatatia.Modules.Templates;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Triggers.Actions.Generation;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{	
	[ActionGenerator(typeof(GrantXpAction))]
	public class GrantXpRangeAction : VOGeneratableAction
	{
		public GrantXpRangeAction ()
		{
		}
		
		[JsonProperty("min_amount")]
		public int MinAmount { get; set; }

		[JsonProperty("max_amount")]
		public int MaxAmount { get; set; }
	}
}
