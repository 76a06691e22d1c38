/*
 * Static definition of a villager type: its possible and starting professions, its building, house
 * and spawn point names, its loot slots, and whether it may move.
 */
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Loot;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Villagers
{
	[System.Serializable]
	public class VOVillagerTemplate : VOParkObjectTemplate
	{
		public List<VillagerProfession> Professions { get; set; }

		[JsonProperty("initial_professions")]
		public List<VillagerProfession> InitialProfessions 	{ get; set; }
		
        public string building_id { get; set; }
		
		/// <summary>
		/// Name of an NPC spawn point. VillagerMoveToHouseAction looks it up and copies it into
		/// spawn_position.
		/// </summary>
		public string house_position { get; set; }
		public string spawn_position { get; set; }

		[JsonProperty("loot_slots")]
		public List<VOLootSlot> LootSlots { get; set; } 
		
		[JsonProperty("may_move")]
		public bool  MayMove  { get; set; }
	}
}
