/*
 * Level-editor object that reacts to puzzle parts. Each PuzzleDependency names a part config and
 * whether that part must be activated. CreateDataObject exports the dependencies as
 * VOPuzzleDependency entries keyed by each part's Mongo id.
 */
using System;
using GalsaNia.Core.Game;
using GalsaNia.TerrainCreation.LevelEditor;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Editing
{

    [Serializable]
    public class PuzzleDependency
    {
        public PuzzlePartConfig Config;
        public bool MustBeActivated;
    }

    public class TriggerableObject : SnappableObject
    {
        public string Id;

        public PuzzleDependency[] Dependencies;

        public VOTriggerable CreateDataObject()
        {
            var cell = transform.localPosition.FromWorldCell();
            var dataObject = new VOTriggerable
                {
                    Id = MongoId.CreateNew(),
                    GameObjectId = Id,
                    CellX = cell.X,
                    CellY = cell.Y,
                    CellZ = cell.Z,
                };
            dataObject.Dependencies = new System.Collections.Generic.List<VOPuzzleDependency>();
            foreach (PuzzleDependency dependency in Dependencies)
            {
                dataObject.Dependencies.Add(new VOPuzzleDependency
                    {
                        Id = dependency.Config.MongoId,
                        MustBeActivated = dependency.MustBeActivated
                    });
            }
            return dataObject;
        }
    }
}
