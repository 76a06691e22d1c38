using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities.Modules
{
    /// <summary>
    /// A module that the entity's spatial module tells of moves, rotations and changes of
    /// footprint. The cells it is handed may be a list the spatial module reuses: copy them to keep
    /// them.
    /// </summary>
    public interface ISpatialStateListener
    {
        void OnSpatialMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells);
        void OnSpatialRotated(IEnumerable<Cell> oldOccupiedCells);
        void OnDeformed(IEnumerable<Cell> oldOccupiedCells);
    }
}
