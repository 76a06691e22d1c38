/*
 * Abstract base for puzzle parts that holds an id, a prefab id and a cell, and provides binary
 * read and write; subclasses extend these by calling the base first and then appending their own
 * fields. Unlike the puzzle formatters, no version number is written.
 */
using Newtonsoft.Json;

using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    public abstract class VOPuzzlePart : IPuzzlePart
    {
        protected VOPuzzlePart(){}

        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        /// <summary>
        /// Taken from the runtime class name, so each subclass serializes its own type name; it
        /// cannot be set.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get { return GetType().Name;} }
        [JsonProperty("gameobject_id")]
        public string GameObjectId { get; set; }
        [JsonProperty("cell_x")]
        public int CellX { get; set; }
        [JsonProperty("cell_y")]
        public int CellY { get; set; }
        [JsonProperty("cell_z")]
        public int CellZ {get;set;}

        public virtual void Write(IBinarySerializer target)
        {
            target.Write(Id.Value);
            target.Write(GameObjectId);
            target.Write(CellX);
            target.Write(CellY);
            target.Write(CellZ);
        }

        public virtual void Read(IBinarySerializer source)
        {
            Id = source.Read<string>();
            GameObjectId = source.Read<string>();
            CellX = source.Read<int>();
            CellY = source.Read<int>();
            CellZ = source.Read<int>();
        }

        /// <summary>
        /// Shifts only X and Y; Z stays as it is.
        /// </summary>
        public virtual void CorrectPosition(int offsetX, int offsetY)
        {
            CellX += offsetX;
            CellY += offsetY;
        }
    }
}
