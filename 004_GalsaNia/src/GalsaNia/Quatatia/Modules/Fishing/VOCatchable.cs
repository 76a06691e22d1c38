using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Fishing
{
    /// <summary>
    /// Catchable ValueObject
    /// CatchableTemplate needs to be retrieved with ProductId from csm
    /// </summary>
    public class VOCatchable
    {
        [JsonProperty("product_id")]
        public MongoId ProductId { get; set; }
        public int Amount { get; set; }
        public bool Hidden { get; set; }
    }
}
