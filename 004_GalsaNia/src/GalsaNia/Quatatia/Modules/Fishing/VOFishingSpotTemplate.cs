/*
 * JSON-mapped fishing spot template that adds an integer cooldown, a fish amount, the allowed
 * activity types and the needed energy to the park object template; placed spots store
 * CooldownTime as an EpochTime instead.
 */
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Fishing
{
    [JsonObject]
    [System.Serializable]
    public class VOFishingSpotTemplate : VOParkObjectTemplate
    {
        [JsonProperty("cooldown_time")]
        public int CooldownTime { get; set; }
        [JsonProperty("fish_amount")]
        public int FishAmount { get; set; }
        [JsonProperty("activity_types")]
        public List<ActivityType> ActivityTypes { get; set; }
        
        [JsonProperty("energy_needed")]
        public int EnergyNeeded { get; set; }
    }
}
