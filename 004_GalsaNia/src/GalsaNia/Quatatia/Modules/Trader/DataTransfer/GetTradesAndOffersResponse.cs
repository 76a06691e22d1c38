/*
 * Reply listing the trader's trades and offers, with the last update time, the seed of the day and
 * the offer refresh count. last_update binds by its own name, while the seed and refresh count
 * bind through JsonProperty.
 */
using System;
using System.Collections.Generic;

using GalsaNia.Quatatia.Helper;

using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Trader.DataTransfer
{
    [Serializable]
    [JsonObject]
    public class GetTradesAndOffersResponse
    {
        public GetTradesAndOffersResponse()
        {
        }
        public List<VOTraderTrade> Trades { get; set; }
        public List<VOTraderOffer> Offers { get; set; }

        public EpochTime last_update { get; set; }

        [JsonProperty("seed_of_the_day")]
        public int Seed { get; set; }

        [JsonProperty("offer_refreshes")]
        public int offerRefreshCount { get; set; }
    }
}
