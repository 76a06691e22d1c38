/*
 * Level-editor config for a movable puzzle part. CreateDataObject turns it into a VOMovable with
 * the part's generated Mongo id, its own Id as the game object id, the cell from its local
 * position, and the ground type it may move on.
 */
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes;
using GalsaNia.Quatatia.Modules.Mongo;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Editing
{
    public class MovablePartConfig : PuzzlePartConfig
    {
        public NavigationNodeType AllowedGroundType;

        override public IPuzzlePart CreateDataObject()
        {
            var dataObject = new VOMovable
                {
                    Id = MongoId,
                    GameObjectId = Id,
                    CellX = Cell.X,
                    CellY = Cell.Y,
                    CellZ = Cell.Z,
                    AllowedGroundType = AllowedGroundType
                };
            return dataObject;
        }
    }
}
