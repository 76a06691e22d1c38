/*
 * Holds one active special offer read from JSON: its Mongo id, expiration time, payment category
 * and new flag, plus an Expiring flag.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Resource;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Core.Service;
using Alvario.Modules.Payment;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Core.Resources;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    public class VOSpecialOffer
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        [JsonProperty("offer_expiration_time")]
        public EpochTime OfferExpirationTime { get; set; }
        [JsonProperty("offer_type")]
        public PaymentItemCategory OfferType { get; set; }
        [JsonProperty("is_new")]
        public bool IsNew { get; set; }

        /// <summary>
        /// Expiring has no JsonProperty attribute, so Newtonsoft matches it by its property name.
        /// </summary>
        public bool Expiring { get; set; }

        /// <summary>
        /// The copy carries Id, expiration time and type only. IsNew and Expiring are left at
        /// false.
        /// </summary>
        public VOSpecialOffer Clone()
        {
            return new VOSpecialOffer()
            {
                Id = Id,
                OfferExpirationTime = OfferExpirationTime,
                OfferType = OfferType,
            };
        }
    } 
}
