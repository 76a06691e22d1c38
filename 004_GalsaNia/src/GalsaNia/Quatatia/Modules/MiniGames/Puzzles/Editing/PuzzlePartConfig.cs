/*
 * Base for level-editor puzzle part configs, giving each part a cell from its local position and a
 * Mongo id created on first read.
 */
using GalsaNia.Core.Game;
using GalsaNia.TerrainCreation.LevelEditor;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Editing
{
    public abstract class PuzzlePartConfig : SnappableObject
    {
        public string Id;

        protected Cell Cell
        {
            get { return transform.localPosition.FromWorldCell(); }
        }

        public string MongoId
        {
            get
            {
                // Created once and then reused, so the part's data object and any
                // TriggerableObject dependency that names the part carry the same id.
                if (_mongoId == null || _mongoId.Value == null)
                {
                    _mongoId = Mongo.MongoId.CreateNew();
                }
                return _mongoId.Value;
            }
        }

        private Mongo.MongoId _mongoId;

        public abstract IPuzzlePart CreateDataObject();
    }
}
