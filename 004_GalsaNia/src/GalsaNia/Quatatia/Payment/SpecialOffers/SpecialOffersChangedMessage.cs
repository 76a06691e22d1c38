/*
 * Published whenever the active offer list changes. It holds the collection reference it is given,
 * and the manager passes its live list.
 */
using System.Collections.Generic ;
using Alvario.Modules.Payment;
using GalsaNia.Core.Messages ;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    public class SpecialOffersChangedMessage: MessageBase
    {
        public SpecialOffersChangedMessage(object sender, IEnumerable<VOSpecialOffer> offers) : base(sender)
        {
            Offers = offers;
        }

        public IEnumerable<VOSpecialOffer> Offers { get; private set; }
    }
}
