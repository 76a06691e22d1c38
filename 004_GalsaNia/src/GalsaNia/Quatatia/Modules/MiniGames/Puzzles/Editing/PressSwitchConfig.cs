/*
 * Level-editor config for a press switch. CreateDataObject yields a VOPressSwitch with the part's
 * Mongo id, its Id as the game object id, its cell and its initial On state.
 */
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Editing
{
    public class PressSwitchConfig : PuzzlePartConfig
    {
        public bool On;

        override public IPuzzlePart CreateDataObject()
        {
            var dataObject = new VOPressSwitch
            {
                Id = MongoId,
                GameObjectId = Id,
                CellX = Cell.X,
                CellY = Cell.Y,
                CellZ = Cell.Z,
                On = On
            };
            return dataObject;
        }
    }
}
