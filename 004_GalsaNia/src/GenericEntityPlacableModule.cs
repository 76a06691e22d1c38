/*
 * Default placement check for entities: keeps a list of invalid cells and reasons, rebuilt
 * whenever the spatial component reports a move, rotation or deformation. Subclasses change the
 * rule by overriding FindInvalidCells; by default a cell is invalid when another non-ground entity
 * stands on it or its position is not unlocked by the extension manager.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Enclosures;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Terrain;

internal class GenericEntityPlacableModule : ISpatialStateListener, IPlacableModule {
    protected readonly GameEntity _entity;
    private readonly List<Cell> _invalidCells;
    private readonly List<NotPlacableReason> _reasons;

    protected readonly IInstanceManager _instanceManager;

    public GenericEntityPlacableModule(GameEntity entity, IInstanceManager instanceManager) {
        _instanceManager = instanceManager;
        _entity = entity;
        _invalidCells = new List<Cell>();
        _reasons = new List<NotPlacableReason>();
    }

    /// <summary>
    /// Any invalid cell yields the single reason PlaceOccupied, whatever made the cell invalid.
    /// </summary>
    protected virtual void RenewInvalidCellsAndReasons() {
        _reasons.Clear();
        _invalidCells.Clear();
        _invalidCells.AddRange(FindInvalidCells());
        if (_invalidCells.Any())
            _reasons.Add(NotPlacableReason.PlaceOccupied);
    }

    /// <summary>
    /// reasons and the returned cells are the lists built by the latest
    /// RenewInvalidCellsAndReasons.
    /// </summary>
    public IEnumerable<Cell> GetInvalidCells(out IEnumerable<NotPlacableReason> reasons) {
        FindInvalidCells();
        reasons = _reasons;
        return _invalidCells;
    }

    protected virtual IEnumerable<Cell> FindInvalidCells() {
        return GetInvalidCells();
    }

    public virtual bool PlacementCanceled() {
        return false;
    }

    public virtual void PlacementCommit() { }

    /// <summary>
    /// With no pos the modifiers are zero and cells are tested where they are; a pos tests the
    /// footprint shifted there, so an entity at (5,5) tested at (7,4) checks each cell moved by
    /// (2,-1). The entity itself is excluded from the occupancy test.
    /// </summary>
    private IEnumerable<Cell> GetInvalidCells(Cell pos = null) {
        if (pos == null)
            pos = _entity.Spatial.Cell;
        int xModifier = (pos.X - _entity.Spatial.Cell.X);
        int yModifier = (pos.Y - _entity.Spatial.Cell.Y);
        IExtensionManager extensionManager = ServiceLocator.Instance.GetService<IExtensionManager>();

        return _entity.Spatial.OccupiedCells.Where(each =>
            _entity.EntityManager.GetNonGroundEntitiesAt(each.Translated(xModifier, yModifier, 0), false)
                .Except(Enumerable.Repeat(_entity, 1)).Any() ||
            !extensionManager.IsPositionUnlocked(each.X + xModifier, each.Y + yModifier));
    }

    public void OnSpatialMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells) {
        RenewInvalidCellsAndReasons();
    }

    public void OnSpatialRotated(IEnumerable<Cell> oldOccupiedCells) {
        RenewInvalidCellsAndReasons();
    }

    public void OnDeformed(IEnumerable<Cell> oldOccupiedCells) {
        RenewInvalidCellsAndReasons();
    }

    public IEnumerable<Cell> GetOccupiedCells() {
        return _entity.Spatial.OccupiedCells;
    }
}
