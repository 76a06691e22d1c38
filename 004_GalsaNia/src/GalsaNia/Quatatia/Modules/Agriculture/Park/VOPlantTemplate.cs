/*
 * Read-only template data for a plant type, deserialized from JSON. It holds growth time, harvest
 * count, the water requirement, the XP and energy costs for watering and harvesting, the tool
 * activity types, and the products and loot. The name and description translations are looked up
 * once and cached.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Agriculture.Park
{
	[System.Serializable]
	public class VOPlantTemplate : VOParkObjectTemplate
	{
		public VOPlantTemplate() : base() { }

		private string _translation;
		private string _descriptionTranslation;

		[JsonProperty("growth_duration")]
		public int GrowthDuration { get; set; }

		[JsonProperty("max_harvest")]
		public int MaxHarvest { get; set; }

		[JsonProperty("required_water")]
		public int RequiredWater { get; set; }

		[JsonProperty("activity_types")]
		public List<ActivityType> ActivityTypes { get; set; }

		[JsonProperty("harvest_energy")]
		public int HarvestEnergy { get; set; }

		[JsonProperty("harvest_xp")]
		public int HarvestXp { get; set; }

		[JsonProperty("water_xp")]
		public int WaterXp { get; set; }

		[JsonProperty("water_energy")]
		public int WaterEnergy { get; set; }

		/// <summary>
		/// Has no JsonProperty attribute, so it maps by its property name.
		/// </summary>
		public List<VOProductEntry> Products { get; set; }

		[JsonProperty("loot_slots")]
		public List<VOLootSlot> LootSlots { get; set; }

		/// <summary>
		/// Cached after the first lookup, using the key "plant_" + Id + "_name"; a null lookup
		/// result is looked up again on the next read.
		/// </summary>
		public string Translation {
			get { return _translation ?? (_translation = Loca.Get("plant_" + Id + "_name")); }
		}
		
		public string DescriptionTranslation {
			get { return _descriptionTranslation ?? (_descriptionTranslation = Loca.Get("plant_" + Id + "_description")); }
		}
	}
}
