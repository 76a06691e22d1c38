/*
 * JSON-mapped state of one placed building: its production slots, current max production,
 * upgrades, upgrade stage and extension ids.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Modules.Upgrades;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.ValueObjects
{
	public class VOBuilding : VOParkObject
	{
		public string building_id { get; set; }
		/// <summary>
		/// TemplateId returns building_id, which links this instance to its template.
		/// </summary>
		public override string TemplateId { get { return building_id; } }

		public List<VOProductionSlot> production_slots { get; set; }
		[JsonProperty("cur_max_production")]
		public int MaxProduction { get; set; }

		public List<VOUpgrade> Upgrades { get; set; }

		[JsonProperty("upgrade_stage")]
		public int UpgradeStage { get; set; }

		public List<string> extension_ids;
	}
}
