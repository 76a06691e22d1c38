/*
 * Treasure hunt state saved as JSON for each follower: when the current hunt completes and which
 * loot table it draws from.
 */
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Follower.Abilities
{
    public class VOTreasureHuntData
    {
        [JsonProperty("completion_time")]
        public EpochTime CompletionTime {get; set;}
        [JsonProperty("loot_table_id")]
        public string LootTableId {get; set;}
    }
}
