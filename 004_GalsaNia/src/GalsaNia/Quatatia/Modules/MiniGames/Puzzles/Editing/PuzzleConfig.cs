/*
 * Level-editor root of one puzzle. CreateDataObject gathers the resetter, the player reset marker,
 * each part config and each triggerable object below it into a VOPuzzle whose id comes from the
 * enclosing room tile's template.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.TerrainCreation.LevelEditor;
using GalsaNia.TerrainCreation.LevelEditor.Editor.Tiles;
using GalsaNia.Quatatia.Modules.Mongo;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Editing
{
    public class PuzzleConfig : SnappableObject
    {
        public PuzzleType Type = PuzzleType.Free;
        public int Level = -1;

        public string PuzzleId
        {
            // Example: a parent RoomTile with TemplateId "room7" gives "room7_puzzle".
            get { return GetComponentInParent<RoomTile>().TemplateId + "_puzzle"; }
        }

        public VOPuzzle CreateDataObject()
        {
            PuzzleResetter resetter = GetComponentInChildren<PuzzleResetter>();

            PlayerPuzzleResetPosition playerReseter = GetComponentInChildren<PlayerPuzzleResetPosition>();

            // Without a PuzzleResetter child, the puzzle cell falls back to (0, 0, 0) and the game
            // object id to an empty string; without a player marker, the reset position is
            // Vector3.zero.
            Cell cell = resetter != null ? resetter.Position : Cell.GetCell(0, 0, 0);
            // The player reset position uses the marker's world position, while the cells come
            // from local positions.
            var dataObject = new VOPuzzle
                {
                    Id = PuzzleId,
                    GameObjectId = resetter != null ? resetter.Id : string.Empty,
                    CellX = cell.X,
                    CellY = cell.Y,
                    CellZ = cell.Z,
                    Parts = new List<IPuzzlePart>(),
                    TriggeredObjects = new List<VOTriggerable>(),
                    PlayerResetPosition = playerReseter != null ? playerReseter.transform.position : Vector3.zero,
                    Level = Level
                };
            // Parts and triggerables come only from active children, since GetComponentsInChildren
            // is called without includeInactive.
            foreach (PuzzlePartConfig part in GetComponentsInChildren<PuzzlePartConfig>())
            {
                dataObject.Parts.Add(part.CreateDataObject());
            }
            foreach (TriggerableObject triggerable in GetComponentsInChildren<TriggerableObject>())
            {
                dataObject.TriggeredObjects.Add(triggerable.CreateDataObject());
            }
            return dataObject;
        }
    }
}
