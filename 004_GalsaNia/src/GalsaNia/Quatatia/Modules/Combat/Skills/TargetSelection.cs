/*
 * Target sides a skill may select, serialized to JSON by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Combat.Skills
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum TargetSelection
	{
		Allies,
		Enemies
	}
}
