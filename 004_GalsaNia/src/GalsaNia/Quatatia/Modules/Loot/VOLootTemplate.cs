/*
 * Per-product drop rule: the amount dropped, whether a drop spends one count, and Limit, which is
 * the count restored on refill.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System;

namespace GalsaNia.Quatatia.Modules.Loot
{
        [Serializable]
    public class VOLootTemplate {

        [JsonProperty("product_id")]
        public string ProductId { get; set; }
        public int Amount { get; set; }

        [JsonProperty("remove_from_stack")]
        public bool RemoveFromStack { get; set; }

        public int Limit { get; set; }
    }
}
