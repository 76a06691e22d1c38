/*
 * Deserialized trade slot with its optional offer. The lowercase properties can only be set, from
 * JSON fields of the same name. Price combines price and currency into a VOPrice on first read and
 * caches it, so later changes to those two fields do not reach it.
 */
using System;

using GalsaNia.Quatatia.Payment;

using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Trade
{
    public class VOTradeSlot<TTradable>
    {
        IPrice _price;
        public VOTradeSlot()
        {
        }

        [JsonProperty("buy_option_id")]
        public int BuyOptionId { get; set; }
        public string Identifier { get; set; }
        public string Type { get; set; }
        public VOTradeOffer<TTradable> Offer { get; set; }

        public int price_id { private get; set; }
        public uint price { private get; set; }
        public Currency currency { private get; set; }
        public int min_level { private get; set; }

        public IPrice Price
        {
            get
            {
                if (_price == null)
                {
                    _price = new VOPrice(price, currency);
                }
                return _price;
            }
        }
    }
}
