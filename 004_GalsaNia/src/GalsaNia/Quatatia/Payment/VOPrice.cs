/*
 * A price of one amount in one currency. It can be cloned or changed in place, and it builds its
 * localization key and icon path from the lower-cased Currency name.
 */
using Newtonsoft.Json;
using System;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Payment
{
    [Serializable, JsonObject]
    public class VOPrice : IBasePrice, IPrice
    {
        public VOPrice()
        {
            
        }

        public VOPrice(uint price, Currency currency)
        {
            this.Amount = price;
            this.Currency = currency;
        }
        /// <summary>
        /// The property has only a getter, so it always serializes as Balance, and a "type" value
        /// in incoming JSON is not applied.
        /// </summary>
        [JsonProperty("type")]
        public PriceType Type { get { return PriceType.Balance; } }
        [JsonProperty("price")]
        public uint Amount { get; set; }
        [JsonProperty("currency")]
        public Currency Currency { get; set; }

        public IPrice Clone()
        {
            return new VOPrice(Amount, Currency);
        }

        /// <summary>
        /// This changes this instance and returns it, while Clone returns a new object. In an
        /// unchecked context a negative value wraps, so -1 becomes 4294967295.
        /// </summary>
        public IPrice SetPrice(int price)
        {
            this.Amount = (uint)price;
            return this;
        }

        public string GetCurrencyLocaKey()
        {
            // The key is "currency_" followed by the lower-cased enum member name; a member named
            // Coins would give "currency_coins".
            return "currency_" + this.Currency.ToString().ToLower();
        }

        public Sprite GetIcon()
        {
            // Resources.Load returns null when no sprite exists at the built path.
            return Resources.Load<Sprite>("Sprites/Icons/UI/icon_currency_" + this.Currency.ToString().ToLower());
        }

        public IToolTipConfig GetToolTipConfig(PriceToolTipTrigger trigger)
        {
            return new ToolTipConfig(Loca.Get(GetCurrencyLocaKey()), string.Empty, trigger);
        }
    }
}
