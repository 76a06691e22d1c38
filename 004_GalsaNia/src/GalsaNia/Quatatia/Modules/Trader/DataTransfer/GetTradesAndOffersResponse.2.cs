/*
 * Holds the trader state the backend returns: offers, trades, a seed, the last update time and a
 * refresh count. The JSON arrays for offers and trades are read through ArrayToListConverter.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Trader.DataTransfer
{
    public class GetTradesAndOffersResponse
    {
        [JsonConverter(typeof(ArrayToListConverter<VOTraderOffer>))]
        public IEnumerable<VOTraderOffer> Offers{get;set;}
        [JsonConverter(typeof(ArrayToListConverter<VOTraderTrade>))]
        public IEnumerable<VOTraderTrade> Trades { get; set; }

        public int Seed { get; set; }

        public EpochTime last_update { get; set; }

        public int offerRefreshCount { get; set; }
    }
}
