/*
 * Static definition of a material supplier type, read from JSON. Most properties map to snake_case
 * names; Respawn, Level and Products carry no JsonProperty, so Json.NET matches them by property
 * name. CreateMaterialSupplierAction copies QuarryAmount into a new supplier's QuarriesLeft and
 * Price into its price.
 */
namespace GalsaNia.Quatatia.Park.MaterialSupplier{

	using System;
	using System.Collections.Generic;
	using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
	using GalsaNia.Quatatia.Modules.Items.Products;
	using GalsaNia.Quatatia.Modules.Loot;
	using GalsaNia.Quatatia.Payment;
	using GalsaNia.Quatatia.ValueObjects;
	using GalsaNia.Quatatia.Modules.Loading.Scripts;
	using GalsaNia.WonderlandEditor;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	[Serializable]
	[JsonObject]
	public class VOMaterialSupplierTemplate : VOParkObjectTemplate {

		[JsonProperty("quarry_amount")]
		public int QuarryAmount { get; set; }
		
		[JsonProperty("clicks_needed")]
		public int ClicksNeeded { get; set; }
		
		public bool Respawn { get; set; }
		
		[JsonProperty("charge_time")]
		public int ChargeTime { get; set; }
		
		/// <summary>
		/// Typed as VOPrice, while the placed supplier holds an IBasePrice, to which this price is
		/// assigned directly.
		/// </summary>
		[JsonProperty("price")]
		public VOPrice Price { get; set; }
		
		[JsonProperty("activity_types")]
		public List<ActivityType> ActivityTypes { get; set; }
		
		[JsonProperty("pin_icon")]
		public string PinIcon { get; set; }
		
		[JsonProperty("energy_needed")]
		public int EnergyNeeded { get; set; }
		
		public int Level { get; set; }
		
		[JsonProperty("experience_gain")]
		public float ExperienceGain { get; set; }
		
		public List<VOProductEntry> Products { get; set; }
		
		[JsonProperty("loot_slots")]
		public List<VOLootSlot> LootSlots { get; set; }

		[JsonProperty("harvest_sound")]
		public string HarvestSound { get; set; }
	}
}
