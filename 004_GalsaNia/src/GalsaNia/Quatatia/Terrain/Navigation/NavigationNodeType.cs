/*
 * Byte-sized node kinds, serialized by name; the numbers are explicit, so Edge keeps 5 although it
 * is listed last.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Terrain.Navigation
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum NavigationNodeType : byte
    {
        Default = 0,
        Water = 1,
        Stone = 2,
        Grass = 3,
        Soil = 4,
        Path = 6,
        Ground = 7,
        Edge = 5
    }
}
