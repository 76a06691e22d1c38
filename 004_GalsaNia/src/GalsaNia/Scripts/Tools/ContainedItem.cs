/*
 * JSON entry for an item held by a database object: product id, amount, collected flag and combat
 * data.
 */
using System;
using Newtonsoft.Json;

namespace GalsaNia.Scripts.Tools {
    [Serializable]
    public class ContainedItem {
        [JsonProperty("product_id")]
        public string Identifier;

        [JsonProperty("amount")]
        public int Amount;

        [JsonIgnore]
        public CombatItemInfo CombatItemInfo;

        [JsonProperty("collected")]
        public bool Collected { get; set; }

        [JsonProperty("token")]
        public object Token {
            get {
                if (CombatItemInfo.socket_amount > 0) {
                    return CombatItemInfo;
                }
                return null;
            }
        }
    }
}
