/*
 * Declares how special offers are managed. Offers can be added by id or as value objects, and
 * removed by id, by object, by collection, by PaymentItemCategory or as unique offers. Callers can
 * also list active offers, look up a template by id, buy an offer and show them.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.WebServices;
using Alvario.Modules.Payment;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    public interface ISpecialOffersManager
    {               
        void AddSpecialOffer(string specialOfferId);
        void AddSpecialOffers(List<VOSpecialOffer> specialOffers);       
        void RemoveSpecialOffer(string specialOfferId);
        void RemoveSpecialOffer(VOSpecialOffer offer);
        void RemoveSpecialOffers(IEnumerable<VOSpecialOffer> offer);
        void RemoveOffersOfType(PaymentItemCategory offerType);
        void RemoveUniqueSpecialOffers(string specialOfferId);
        List<VOSpecialOffer> GetActiveSpecialOffers();
        VOSpecialOfferTemplate GetTemplate(string id);
        void BuySpecialOffer(VOSpecialOffer offer);
        void Show();
    }
}
