/*
 * Combat factions, serialized to JSON by name through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Combat
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum CombatFaction
	{
		Player = 0,
		Enemy = 1
	}
}
