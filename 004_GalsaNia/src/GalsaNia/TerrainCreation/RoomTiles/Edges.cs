/*
 * The four tile edges: North is 0, East 1, South 2 and West 3.
 */
using UnityEngine;

namespace GalsaNia.TerrainCreation.RoomTiles
{
    public enum Edges
    {
        North,
        East,
        South,
        West
    }
}
