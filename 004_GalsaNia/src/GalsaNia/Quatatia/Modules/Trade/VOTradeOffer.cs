/*
 * Deserialized trade offer, where JsonProperty maps the snake_case fields. Id has no mapped name,
 * and for offers nested in trade slots, BaseTradeManager overwrites it with the slot's
 * trade_offer_id.
 */
using GalsaNia.Quatatia.Helper;

using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Trade
{
    public class VOTradeOffer<TTradable>
    {
        public VOTradeOffer()
        {
        }

        public int Id { get; set; }

        [JsonProperty("expires_delta")]
        public EpochTime ExpirationDeltaTime { get; set; }
        public string State { get; set; }

        [JsonProperty("user_id")]
        public int UserId { get; set; }
        
        [JsonProperty("is_personal")]
        public bool IsPersonalOffer { get; set; }
        public string Username { get; set; }

        public TTradable Offer { get; set; }
        public TTradable Request { get; set; }
        
    }
}
