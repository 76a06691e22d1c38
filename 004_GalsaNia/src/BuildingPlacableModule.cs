/*
 * Placement checks for buildings reuse the generic placable module as it is; this subclass adds no
 * members of its own.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Park;

internal class BuildingPlacableModule : GenericEntityPlacableModule {
    public BuildingPlacableModule(GameEntity entity, IInstanceManager instanceManager)
        : base(entity, instanceManager) {
    }
}
