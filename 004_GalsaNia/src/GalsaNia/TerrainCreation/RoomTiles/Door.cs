using GalsaNia.LevelGenerator;
using GalsaNia.TerrainCreation.LevelEditor;
using GalsaNia.TerrainCreation.LevelEditor.Editor.Tiles;
using UnityEngine;

namespace GalsaNia.TerrainCreation.RoomTiles
{
    /// <summary>
    /// Opening of a room tile on one of its edges, Width cells wide, where the level generator may
    /// join the tile to a neighbour. Its position counts in cells from the room tile's origin:
    /// x along +x, y along -z, as the tile's content spaces do.
    /// </summary>
    public class Door : SnappableObject
    {
        public Edges Edge;
        public int Width = 1;
        /// <summary>
        /// Marks the door the level is entered through.
        /// </summary>
        public bool Entrance;

        /// <summary>
        /// Adds the door to the tile as a connector on its edge.
        /// </summary>
        public void RegisterConnector(Tile tile)
        {
            switch (Edge)
            {
                case Edges.North:
                    tile.AddConnectorNorth((short)CellX, (byte)Width, Entrance);
                    break;
                case Edges.East:
                    tile.AddConnectorEast((short)CellY, (byte)Width, Entrance);
                    break;
                case Edges.South:
                    tile.AddConnectorSouth((short)CellX, (byte)Width, Entrance);
                    break;
                case Edges.West:
                    tile.AddConnectorWest((short)CellY, (byte)Width, Entrance);
                    break;
            }
        }

        /// <summary>
        /// True for the cells the door spans along its edge.
        /// </summary>
        public bool ContainsPosition(int x, int y)
        {
            if (Edge == Edges.North || Edge == Edges.South)
            {
                return y == CellY && x >= CellX && x < CellX + Width;
            }
            return x == CellX && y >= CellY && y < CellY + Width;
        }

        private Vector3 PositionInTile
        {
            get
            {
                var roomTile = GetComponentInParent<RoomTile>();
                return roomTile != null ? transform.position - roomTile.transform.position : transform.localPosition;
            }
        }

        private int CellX
        {
            get { return Mathf.RoundToInt(PositionInTile.x); }
        }

        private int CellY
        {
            get { return Mathf.RoundToInt(-PositionInTile.z); }
        }
    }
}
