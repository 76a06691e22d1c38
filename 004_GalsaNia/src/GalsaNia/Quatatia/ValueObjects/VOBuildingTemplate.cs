/*
 * Serialized definition of a building type: its kind, production slot templates, upgrade
 * templates, max production and living space. There are no JsonProperty attributes, so properties
 * bind to JSON keys by their own names.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Park;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.ValueObjects
{
	[Serializable]
	[JsonObject]
	public class VOBuildingTemplate : VOParkObjectTemplate
	{
		public BuildingType building_type { get; set; }

		public List<VOProductionSlotTemplate> production_slots { get; set; }

		public List<VOUpgradeTemplate> upgrades { get; set; }

		public int max_production { get;set;}

		public int living_space { get; set; }
	}
}
