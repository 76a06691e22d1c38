/*
 * Expires special offers: the constructor sends their ids as strings plus an expire_global flag.
 * ExecuteCommand stamps each offer with an expiration built from a zero delta, mutating the
 * caller's objects; the flag has no local effect.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class SpecialOffersExpireVariation : AbstractDebugCommandVariation
    {
        private IEnumerable<VOSpecialOffer> _offers;
        
        public SpecialOffersExpireVariation( IEnumerable<VOSpecialOffer> toExpire, bool alsoGlobal = false)
        {
            _offers = toExpire;
            _data.Add("expire_global", alsoGlobal);
            // _offers is enumerated here and again in ExecuteCommand, so a lazily built sequence
            // runs twice.
            var ids = _offers.Select(each => each.Id.ToString()).ToList();
            _data.Add("offers", ids);
        }

        public override string SubCommand
        {
            get { return "expireSpecialOffers"; }
        }

        public override void ExecuteCommand()
        {
            foreach (var offer in _offers)
            {
                offer.OfferExpirationTime = EpochTime.FromDelta(0);
            }
        }
    }
}
