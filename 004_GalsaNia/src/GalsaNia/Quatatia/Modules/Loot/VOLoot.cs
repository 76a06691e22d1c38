/*
 * A single rolled drop: the table it came from, the loot id and the amount that RedeemLoot pays
 * out or drops.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Loot
{
    public class VOLoot
    {
        [JsonProperty("loot_table_id")]
        public string LootTableId { get; set; }

        [JsonProperty("loot_id")]
        public string LootId { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }
    }
}
