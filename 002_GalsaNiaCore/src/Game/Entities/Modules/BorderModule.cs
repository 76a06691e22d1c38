/*
 * Lazily derives rim, inner and spot cell sets, plus a center cell, from the owner's local cells,
 * caching them in a TileChunk. Every accessor first calls ValidateChunk, which compares the cached
 * revision with Owner.Spatial.StateRevision and rebuilds everything on a mismatch.
 * _spatialRevision starts at -1 so the first access always builds. Owner and its Spatial module
 * must be set before any accessor is read. InstanceCount rises in the constructor and falls in the
 * finalizer, counting instances not yet collected.
 */
namespace GalsaNia.Core.Game.Entities.Modules
{
    /// <summary>
    /// Detalized view of SpatialModule, providing information about it's structure: inner cells, rim cells, spot cells, etc.
    /// </summary>
    public class BorderModule : IGameEntityModule
    {
        public static int InstanceCount;
        private TileChunk _chunk;
        private CellSet _rimCells;
        private CellSet _innerCells;
        private Cell _localCenterCell;
        private CellSet _spotCells;

        public BorderModule()
        {
            InstanceCount++;
        }

        ~BorderModule()
        {
            InstanceCount--;
        }

        public TileChunk GetChunk()
        {
            ValidateChunk();
            // Returns the result of clone() on the cached chunk rather than the cached field
            // itself.
            return _chunk.clone();
        }

        private void ValidateChunk()
        {
            if ( ! (_spatialRevision == Owner.Spatial.StateRevision))
                RecreateChunk();
        }

        private void RecreateChunk()
        {
            // Built from LocalCells, so all derived sets are in the owner's local coordinates.
            _chunk = TileChunk.buildFromSet(Owner.Spatial.LocalCells);
            _rimCells = _chunk.getRimCells();
            _innerCells = _chunk.getInnerCells();
            _spotCells = _chunk.getSpotCells(false);
            float x, y; 
            // The barycenter of the inner cells is generally fractional; the center cell is the
            // inner cell closest to that point.
            _innerCells.CalcBarycenter(out x, out y);
            _localCenterCell = _innerCells.GetClosest(x, y, 0);
            // The revision is stored last, so if any earlier step throws, the cache stays stale
            // and the next access retries the rebuild.
            _spatialRevision = Owner.Spatial.StateRevision;
        }

        public CellSet InnerCells
        {
            get
            {
                ValidateChunk();
                return _innerCells;
            }
        }

        public CellSet SpotCells
        {
            get
            {
                ValidateChunk();
                return _spotCells;
            }
        }

        public CellSet RimCells
        {
            get
            {
                ValidateChunk();
                return _rimCells;
            }
        }


        private int _spatialRevision = -1;
        #region implementation of IGameEntityModule

        public GameEntity Owner { get; set; }
        
        #endregion
    }
}
