/*
 * Data shared by containers of one kind: the activity types a key must match, the loot slots
 * rolled on opening, the experience granted and the sound played when opened.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Containers
{
    [JsonObject]
    [System.Serializable]
    public class VOContainerTemplate : VOParkObjectTemplate
    {
        /// <summary>
        /// Has no JsonProperty, so it maps by the field name; a list containing NONE means no key
        /// is needed.
        /// </summary>
        public List<ActivityType> activity_types;

        [JsonProperty("loot_slots")]
        public List<VOLootSlot> LootSlots { get; set; }

        [JsonProperty("experience_gain")]
        public int ExperienceGain { get; set; }

        [JsonProperty("sound_destroyed")]
        public string SoundDestroyed { get; set; }
    }
}
