/*
 * Marks a decoration's occupied cells invalid when another non-ground entity stands on them or the
 * terrain there does not suit the decoration's template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;

internal class DecorationPlacableModule : GenericEntityPlacableModule {

    private ITerrain _terrain;

    public DecorationPlacableModule(GameEntity entity, IInstanceManager instanceManager, ITerrain terrain) : base(entity, instanceManager) {
        _terrain = terrain;
    }

    protected override IEnumerable<Cell> FindInvalidCells() {
        // position is the entity's own cell, so both modifiers are zero and every occupied cell is
        // checked where it is, ignoring the decoration itself.
        Cell position = _entity.Spatial.Cell;
        int xModifier = (position.X - _entity.Spatial.Cell.X);
        int yModifier = (position.Y - _entity.Spatial.Cell.Y);
        return _entity.Spatial.OccupiedCells.Where(each =>
        _entity.EntityManager.GetNonGroundEntitiesAt(each.Translated(xModifier, yModifier, 0), false)
            .Except(Enumerable.Repeat(_entity, 1)).Any() || !IsValidTerrain(each));
    }

    /// <summary>
    /// A template without ground types accepts any terrain; otherwise the cell needs a navigation
    /// node that is unblocked, not repelling placement and of a listed ground type.
    /// </summary>
    private bool IsValidTerrain(Cell cell) {
        var decoration = _entity.GetModule<DecorationDataProvider>();
        if (decoration.Template.GroundTypes == null || decoration.Template.GroundTypes.Count == 0) {
            return true;
        }

        NavigationNode node = _terrain.GetNavigationNode(cell);
        if (node != null) {
            return !node.Blocked && !node.IsRepelling(RepellentFlag.Placement) &&
                decoration.Template.GroundTypes.Contains(node.Type);
        } else {
            return false;
        }
    }

}
