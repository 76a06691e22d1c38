/*
 * Puzzle record read from JSON fields such as "_id", "tile_id" and "contains_spawnpoint"; the type
 * is read and written as the enum's name string, not its number.
 */
using System;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
	public class PuzzleInfo
	{
		[JsonProperty("_id")]
		public string Id { get; set; }

		[JsonProperty("level")]
		public int Level { get; set; }

		[JsonProperty("tile_id")]
		public string TileId { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		[JsonProperty("type")]
		public PuzzleType Type { get; set; }

		[JsonProperty("contains_spawnpoint")]
		public bool ContainsSpawnPoint { get; set; }
	}
}
