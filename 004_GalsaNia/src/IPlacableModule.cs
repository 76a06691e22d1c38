/*
 * Placement contract that reports invalid cells (with reasons through out), occupied cells,
 * cancellation and commit.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;

public interface IPlacableModule
{

    IEnumerable<Cell> GetInvalidCells(out IEnumerable<NotPlacableReason> reasons);

    IEnumerable<Cell> GetOccupiedCells();

    bool PlacementCanceled();

    void PlacementCommit();
}
