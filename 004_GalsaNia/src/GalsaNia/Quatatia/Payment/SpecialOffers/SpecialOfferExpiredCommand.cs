/*
 * Command named specialOfferExpired that marks the given offers as expiring, removes them through
 * the special offers manager, and sends their ids as strings. When the server replies, any new
 * offers in the response are added through the manager passed to the constructor.
 */
using GalsaNia.Core.Service;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
	public class SpecialOfferExpiredCommand : AbstractCommand
	{
		private IEnumerable<VOSpecialOffer> _offers;

		private ISpecialOffersManager _specialOffers;

		public SpecialOfferExpiredCommand(IEnumerable<VOSpecialOffer> offers, ISpecialOffersManager specialOffers)
		{
			// ToList takes a snapshot, so removing these offers from the manager's own collection
			// later does not change the list that is enumerated here.
			_offers = offers.ToList();
			_specialOffers = specialOffers;
		}

		public override string CommandName
		{
			get { return "specialOfferExpired"; }
		}

		protected override void ExecuteCommand()
		{
			foreach (var offer in _offers)
			{
				offer.Expiring = true;
			}
			// Removal goes through the service locator's manager, while ActionDone adds offers
			// through the injected _specialOffers.
			ServiceLocator.Instance.GetService<ISpecialOffersManager>().RemoveSpecialOffers(_offers);
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			// Only the ids, converted to strings, are sent, for example ["12", "15"].
			var list = _offers.Select((each) => {
				return each.Id.ToString(); 
			}).ToList();

			data.Add("offers", list);
		}

		public override void ActionDone(ExecutionBatchResult result)
		{
			var response = new SpecialOfferExpiredResponse();

			Converter.PopulateObject (response, result.data.ToString (Newtonsoft.Json.Formatting.None), false);

			// A response without new_offers adds nothing.
			if (response.new_offers != null) {
				_specialOffers.AddSpecialOffers (response.new_offers);
			}
		}
	}

	public class SpecialOfferExpiredResponse
	{
		public SpecialOfferExpiredResponse()
		{ }

		public List<VOSpecialOffer> new_offers { get; set; }
	}
}
