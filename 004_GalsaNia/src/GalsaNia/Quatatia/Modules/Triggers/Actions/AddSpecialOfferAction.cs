/*
 * Trigger action that, when executed, asks the special offers manager from the service locator to
 * add the offer whose id is read from the JSON field offer_id; the global action parameters are
 * not used.
 */
using GalsaNia.Core;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class AddSpecialOfferAction : VOAction
	{
		public AddSpecialOfferAction ()
		{
		}

		[Newtonsoft.Json.JsonProperty("offer_id")]
		public string OfferId { get; set; }

		public override void Execute (Dictionary<GlobalActionParam, object> globalActionParams)
		{
			ServiceLocator.Instance.GetService<ISpecialOffersManager>().AddSpecialOffer(OfferId);
		}
	}
}
