/*
 * JSON data objects for payments. A payment item template lists reward actions, a first-payment
 * flag and a premium threshold. A payment reward holds normal and special actions. An entry links
 * a reward id to an integer amount factor.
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

namespace GalsaNia.Quatatia.Payment
{
    public class VOPaymentItemTemplate
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }

        [JsonProperty("rewards")]
        public List<IAction> Actions { get; set; }

        [JsonProperty("first_payment")]
        public bool FirstPaymentItem { get; set; }
        [JsonProperty("premium_threshold")]
        public int PremiumThreshold { get; set; }
    }

    public class VOPaymentReward
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }

        /// <summary>
        /// Actions has no JsonProperty attribute, so Newtonsoft matches it by its property name,
        /// unlike SpecialActions.
        /// </summary>
        public List<IAction> Actions { get; set; } 

        [JsonProperty("special_actions")]
        public List<IAction> SpecialActions { get; set; } 
    }

    public class PaymentRewardEntry
    {
        [JsonProperty("payment_reward_id")]
        public MongoId PaymentRewardId { get; set; }
        [JsonProperty("amount_factor")]
        public int AmountFactor { get; set; }
    }
}
