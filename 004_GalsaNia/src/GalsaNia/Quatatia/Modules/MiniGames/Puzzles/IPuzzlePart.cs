/*
 * A puzzle part with a settable MongoId, type and game object strings, and a three-part cell.
 * CorrectPosition takes only x and y offsets. JSON goes through IPuzzlePartConverter, and binary
 * data through Write and Read on IBinarySerializer.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using UnityEngine;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    [JsonConverter(typeof(IPuzzlePartConverter))]
    public interface IPuzzlePart
    {
        MongoId Id { get; set; }
        string Type { get; }
        string GameObjectId { get; }
        int CellX { get; }
        int CellY { get; }
        int CellZ { get; }

        void CorrectPosition(int offsetX, int offsetY);

        void Write(IBinarySerializer target);

        void Read(IBinarySerializer source);
    }
}
