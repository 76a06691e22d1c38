/*
 * One payment record of a user: id, amount, premium-paid flag, granted reward actions and package
 * id. Amount has no JsonProperty attribute and maps by its property name.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Payment
{
    public class VOUserPayment
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        public int Amount { get; set; }
        [JsonProperty("has_payed_premium")]
        public bool Payed { get; set; }
        [JsonProperty("granted_rewards")]
        public List<IAction> Rewards { get; set; }
        [JsonProperty("package")]
        public string PackageId { get; set; }
    }
}
