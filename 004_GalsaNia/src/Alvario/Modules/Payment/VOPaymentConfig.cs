/*
 * Describes one purchasable package as read by Newtonsoft.Json from the named keys. Two
 * unattributed fields feed PaymentModule: ProductType when products are registered, and
 * IngameCurrency for per-unit prices.
 */
using UnityEngine.Purchasing;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using Newtonsoft.Json.Converters;

namespace Alvario.Modules.Payment
{
    public class VOPaymentConfig
    {
        [JsonProperty("package_name")]
        public string PackageId { get; set; }

        [JsonProperty("type")]
        public PaymentItemCategory PackageType { get; set; }
        
        [JsonProperty("coins")]
        public int Coins { get; set; }

        [JsonProperty("bonus")]
        public int BonusCoins { get; set; }

        [JsonProperty("tier")]
        public string Tier { get; set; }

        [JsonProperty("isBestPrice")]
        public bool IsBestPrice { get; set; }

        [JsonProperty("duration")]
        public int OfferDuration { get; set; }

        [JsonProperty("icon")]
        public string IconName { get; set; }

        [JsonProperty("rewards")]
        public List<IAction> Actions { get; set; }

        public ProductType ProductType;

        public int IngameCurrency;

        /// <summary>
        /// Calculation the bonus item value in percent
        /// </summary>
        public int Discount
        {
            get
			{
                // With Coins 100 and BonusCoins 150, (1.5 - 1) * 100 gives 50. A bonus equal to
                // Coins gives 0, and a smaller bonus turns negative.
                return Mathf.RoundToInt(((float)BonusCoins / Coins - 1f) * 100f);
            }
        }
    }
}
