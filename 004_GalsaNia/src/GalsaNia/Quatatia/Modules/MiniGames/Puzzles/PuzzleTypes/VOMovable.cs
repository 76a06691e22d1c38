/*
 * Pushable puzzle part that adds the ground type it may move onto and its start cell, and keeps
 * the start cell aligned when the puzzle is shifted into world coordinates.
 */
using Newtonsoft.Json;

using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes
{
    public class VOMovable : VOPuzzlePart
    {
        [JsonProperty("allowed_ground_type")]
        public NavigationNodeType AllowedGroundType { get; set; }

        [JsonProperty("start_x")]
        public int StartX { get; set; }
        [JsonProperty("start_y")]
        public int StartY { get; set; }
        [JsonProperty("start_z")]
        public int StartZ { get; set; }
        /// <summary>
        /// Built from StartX/Y/Z on each access and excluded from JSON, which already carries those
        /// three values.
        /// </summary>
        [JsonIgnore]
        public Cell StartCell { get { return Cell.GetCell(StartX, StartY, StartZ); } }

        public override void CorrectPosition(int offsetX, int offsetY)
        {
            base.CorrectPosition(offsetX, offsetY);
            StartX += offsetX;
            StartY += offsetY;

        }

        public override void Write(IBinarySerializer target)
        {
            base.Write(target);

            // Only the ground type is appended after the base fields; the start coordinates are
            // not written.
            target.Write((int)AllowedGroundType);
        }

        public override void Read(IBinarySerializer source)
        {
            base.Read(source);
            AllowedGroundType = (NavigationNodeType)source.Read<int>();

            // The start coordinates are taken from the cell just read, so after a binary load the
            // start cell equals the stored position.
            StartX = CellX;
            StartY = CellY;
            StartZ = CellZ;
        }
    }
}
