/*
 * Serializable description of a special offer read from JSON: duration, payment category, reward
 * actions, base price, uniqueness flag, ordering value and featured type.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Resource;
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Core.Service;
using Alvario.Modules.Payment;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Core.Resources;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    [System.Serializable]
    public class VOSpecialOfferTemplate
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        [JsonProperty("duration")]
        public int Duration { get; set; }
        [JsonProperty("type")]
        public PaymentItemCategory PackageType { get; set; }

        /// <summary>
        /// The list element type is an interface. Newtonsoft can fill it only when the serializer
        /// settings or a converter supply concrete types.
        /// </summary>
        [JsonProperty("rewards")]
        public List<IAction> Actions { get; set; }

        [JsonProperty("price")]
        public VOPrice BasePrice { get; set; }

        [JsonProperty("unique")]
        public bool Unique { get; set; }

        [JsonProperty("order")]
        public int Order { get; set; }

        [JsonProperty("featured")]
        public FeaturedType FeatureType { get; set; }

    }
}
