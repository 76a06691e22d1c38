/*
 * Portal template read from JSON. Type selects the modules the factory adds, and VillagePosition
 * is read from "village_position".
 */
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Park.Simulation;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Portals {
	[System.Serializable, JsonObject]
	public class VOPortalTemplate : VOParkObjectTemplate {
		public PortalType Type { get; set; }
		[JsonProperty("village_position")]
		public SerializableVector3 VillagePosition { get; set; }
	}
}
