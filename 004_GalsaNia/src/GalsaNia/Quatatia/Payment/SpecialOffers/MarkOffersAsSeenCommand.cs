/*
 * Command named markOffersAsSeen that clears IsNew on each given offer locally, publishes
 * SpecialOffersChangedMessage with those offers, and sends the same offers to the server under
 * "offers".
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
	public class MarkOffersAsSeenCommand : AbstractCommand
	{
		private IEnumerable<VOSpecialOffer> _offers;

	    public MarkOffersAsSeenCommand(IEnumerable<VOSpecialOffer> offers)
	    {
	        _offers = offers;
	    }

	    public override string CommandName
		{
			get { return "markOffersAsSeen"; }
		}

		protected override void ExecuteCommand()
		{
			foreach (var offer in _offers)
			{
				offer.IsNew = false;
			}
			_messageBus.Publish(new SpecialOffersChangedMessage(this, _offers));
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("offers", _offers);
		}
	}
}
