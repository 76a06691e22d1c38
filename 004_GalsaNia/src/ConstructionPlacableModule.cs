/*
 * Decides where a construction may be placed by checking each occupied cell against the ground
 * entities beneath it and any material supplier standing there. FindInvalidCells replaces the base
 * cell rule, so the generic test for other entities and unlocked extension positions is not
 * applied here. PlacementCanceled runs the base check first and then lets every GroundDataProvider
 * on the grounds below veto the placement. Both methods run the same per-cell entity-manager query
 * for GROUNDS.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Enclosures;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;

internal class ConstructionPlacableModule : GenericEntityPlacableModule {
    public ConstructionPlacableModule(GameEntity entity, IInstanceManager instanceManager)
        : base(entity, instanceManager) {
    }

    /// <summary>
    /// Any entity of these types on a cell blocks construction there.
    /// </summary>
    private static GameEntityType[] _blockingGameEntityTypes = new GameEntityType[] { GameEntityTypeStone.MATERIAL_SUPPLIER };

    private static GameEntityType[] _groundEntities = new GameEntityType[] { GameEntityTypeStone.GROUNDS };

    /// <summary>
    /// The first true answer, from the base or from any ground provider, stops the search and
    /// cancels placement.
    /// </summary>
    public override bool PlacementCanceled() {
        var result = base.PlacementCanceled();
        if (result)
            return result;
        foreach (Cell cell in _entity.Spatial.OccupiedCells) {
            var groundEntitiesBelow = _entity.EntityManager.GetNonGroundEntitiesAtOfTypes(cell, _groundEntities);
            foreach (var groundEntity in groundEntitiesBelow) {
                var groundProviders = groundEntity.GetModules<GroundDataProvider>();
                foreach (var groundProvider in groundProviders) {
                    result = groundProvider.PlacementCanceled(_entity);
                    if (result)
                        return result;
                }
            }
          
        }
        return result;
    }
    
    protected override IEnumerable<Cell> FindInvalidCells() {
        List<Cell> invalidCells = new List<Cell>();
        // A cell is invalid if a material supplier stands on it, no ground entity lies under it,
        // or any ground below refuses this entity through MayPlace.
        foreach (Cell cell in _entity.Spatial.OccupiedCells) {
            bool entityBlocked = false;
            bool noGroundImplemented = false;
            bool invalidTerrain = false;
            IEnumerable<GameEntity> blockingEntities;
            IEnumerable<GameEntity> groundEntitiesBelow;
            blockingEntities = _entity.EntityManager.GetNonGroundEntitiesAtOfTypes(cell, _blockingGameEntityTypes);
            groundEntitiesBelow = _entity.EntityManager.GetNonGroundEntitiesAtOfTypes(cell, _groundEntities);
            entityBlocked = blockingEntities.Any();
            noGroundImplemented = !groundEntitiesBelow.Any();
            if (groundEntitiesBelow != null) {
                foreach (GameEntity groundEntity in groundEntitiesBelow) {
                    if (!groundEntity.GetModule<GroundDataProvider>().MayPlace(_entity)) {
                        invalidTerrain = true;
                    }
                }
            }
            if (entityBlocked || noGroundImplemented || invalidTerrain) {
                invalidCells.Add(cell);
            }
        }
        return invalidCells;
    }
}
