/*
 * Data holder for a special offer purchase: the payment response and any newly available offers.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
	public class BuySpecialOfferResponse
	{
		public BuySpecialOfferResponse ()
		{}

		public PaymentResponse payment_response { get; set; }
		public List<VOSpecialOffer> new_offers { get; set; }
	}
}
