/*
 * Equipment kinds, written to and read from JSON as their names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum EquipmentType
    {
		OneHand,
		Staff,
		Armor
    }
}
