/*
 * Two bool-returning callbacks per GameEntity: MayPlace and PlacementCanceled.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Grounds.EntityModules
{
    public interface IGroundPlacementHandler
    {
        bool MayPlace(GameEntity entity);

        bool PlacementCanceled(GameEntity entity);
    }
}
