/*
 * Describes a balance grant as a minimum and a maximum amount in one currency, read from the JSON
 * keys min_amount, max_amount and currency; the ActionGenerator attribute links it to
 * GrantBalanceAction.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Triggers.Actions.Generation;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using UnityEngine;


namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[ActionGenerator(typeof(GrantBalanceAction))]
	public class GrantSpecificBalanceAction : VOGeneratableAction
	{
		public GrantSpecificBalanceAction()
		{
		}
		
		[JsonProperty("min_amount")]
		public int MinAmount { get; set; }

		[JsonProperty("max_amount")]
		public int MaxAmount { get; set; }

		[JsonProperty("currency")]
		public Currency Currency { get; set; }
	}
}
