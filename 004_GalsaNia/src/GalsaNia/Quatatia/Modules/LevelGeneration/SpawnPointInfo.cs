using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.LevelGeneration
{
    /// <summary>
    /// One spawn point of a level tile, as the level editor lists them per scene
    /// (TerrainData/scene/level_tiles_spawn_points): which tile holds it, its kind (a
    /// SpawnPointType name) and whom it is for (a villager template id, or "Any").
    /// </summary>
    public class SpawnPointInfo
    {
        [JsonProperty("tile_id")]
        public string TileId { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("identifier")]
        public string Identifier { get; set; }
    }
}
