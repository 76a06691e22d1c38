/*
 * Pairs a Mongo id with a price. Price maps by its property name.
 */
using Newtonsoft.Json;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Payment
{
    public class VOBuyOption
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        public VOPrice Price { get; set; }
    }
}
