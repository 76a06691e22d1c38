/*
 * Combat stat kinds, serialized to JSON by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Combat.Stats
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum StatType
	{
		Attack,
		Health,
		Magic
	}
}
