/*
 * Puzzle data read from JSON, plus a versioned binary formatter for it. The formatter writes
 * version 1 and then the fields in a fixed order, and Read must consume them in exactly that
 * order. Solved is not part of the binary form, so a puzzle read from binary keeps the target's
 * value, which is false for one made by Create.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Modules.Mongo;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    public class VOPuzzle
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        [JsonProperty("gameobject_id")]
        public string GameObjectId { get; set; }
        [JsonProperty("cell_x")]
        public int CellX { get; set; }
        [JsonProperty("cell_y")]
        public int CellY { get; set; }
        [JsonProperty("cell_z")]
        public int CellZ { get; set; }
        [JsonProperty("player_reset_position")]
        public Vector3 PlayerResetPosition { get; set; }
        [JsonProperty("parts")]
        public List<IPuzzlePart> Parts { get; set; }
        /// <summary>
        /// Objects the puzzle acts on, each with its own dependencies.
        /// </summary>
        [JsonProperty("triggered_objects")]
        public List<VOTriggerable> TriggeredObjects { get; set; }
        [JsonProperty("solved")]
        public bool Solved { get; set; }
        [JsonProperty("level")]
        public int Level { get; set; }
    }

    class VOPuzzleValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<VOPuzzle>
    {
        /// <summary>
        /// Written first so that Read can branch on the format version.
        /// </summary>
        const int Version = 1;

        public System.Type FormattedType
        {
            get
            {
                return typeof(VOPuzzle);
            }
        }

        public void Write(VOPuzzle source, IBinarySerializer target)
        {
            target.Write(Version);
            target.Write(source.Id.Value);
            target.Write(source.GameObjectId);
            target.Write(source.CellX);
            target.Write(source.CellY);
            target.Write(source.CellZ);
            target.WriteEnumerable(source.Parts);
            target.WriteEnumerable(source.TriggeredObjects);
            // In the binary layout, the player reset position comes after the two lists.
            target.Write(source.PlayerResetPosition);
            target.Write(source.Level);
        }

        public VOPuzzle Create()
        {
            return new VOPuzzle();
        }

        public VOPuzzle Read(IBinarySerializer source, VOPuzzle target)
        {
            int version = source.Read<int>();

            // For a version below 1, nothing more is read and the target is returned unchanged.
            if (version >= 1)
            {
                // The Id was written as its string value and is assigned back from a string.
                target.Id = source.Read<string>();
                target.GameObjectId = source.Read<string>();
                target.CellX = source.Read<int>();
                target.CellY = source.Read<int>();
                target.CellZ = source.Read<int>();
                target.Parts = source.ReadEnumerable<IPuzzlePart>().ToList();
                target.TriggeredObjects =source.ReadEnumerable<VOTriggerable>().ToList();
                target.PlayerResetPosition = source.Read<Vector3>();
                target.Level = source.Read<int>();
            }

            return target;
        }
    }
}
