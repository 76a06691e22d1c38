/*
 * Game entity module that reports whether it accepts an entity and has space for it.
 */
using GalsaNia.Core.Game.Entities;

public interface IHostsEntities : IGameEntityModule
{
    bool CanHost(GameEntity entity);
    bool HasActualSpaceFor(GameEntity entity);
}
