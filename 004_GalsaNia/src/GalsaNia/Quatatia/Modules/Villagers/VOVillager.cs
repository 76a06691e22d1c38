/*
 * Holds one villager's saved state. It extends the park object data with relationship progress,
 * active dialogues, unlocked professions and gift timing, and its JsonProperty names set the keys
 * used in JSON.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Loot;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Villagers
{
	public class VOVillager : VOParkObject
	{
		public MongoId     villager_id    { get; set; }

		public string current_spawnpoint { get; set; }
		
		/// <summary>
		/// The template id is the MongoId villager_id converted to a string, so the two always
		/// agree.
		/// </summary>
		public override string   TemplateId => (string)villager_id;
		
		/// <summary>
		/// JsonIgnore keeps this flag out of serialized data.
		/// </summary>
		[JsonIgnore]
		public bool NeedsSpawn { get; set; }

		[JsonProperty("relationship_level")]
		public int RelationshipLevel   { get; set; }

		[JsonProperty("relationship_xp")]
		public int RelationshipXP      { get; set; }

		[JsonProperty("assigned_upgrade")]
		public string     AssignedUpgrade    { get; set; }
		
		[JsonProperty("active_dialogues")]
		public List<VODialogue>     ActiveDialogues     { get; set; }

		[JsonProperty("unlocked_professions")]
		public List<VillagerProfession>     UnlockedProfessions     { get; set; }

		[JsonProperty("next_gift_time")]
		public EpochTime NextGiftTime { get; set; }
		
		/// <summary>
		/// Without JsonProperty, Removed and Enabled are serialized under their C# names.
		/// </summary>
		public bool Removed { get; set; }
		
		public bool Enabled { get; set; }
	}
}
