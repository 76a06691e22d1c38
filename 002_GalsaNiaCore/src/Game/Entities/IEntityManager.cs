/*
 * Contract for holding game entities and finding them by renderer layer, entity type or cell, plus
 * a separate list of static entities. SilentEntityManager implements it with real storage,
 * EntityManager adds published messages on top of that, and GameEntity's NullEntityManager
 * implements it as a placeholder whose queries return empty results or null.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
    public interface IEntityManager : System.IDisposable
    {
        void AddEntity(GameEntity ent);
        void AddEntities(IEnumerable<GameEntity> entities, string layer);
        void RemoveEntity(GameEntity entity);
        void RemoveEntities(IEnumerable<GameEntity> entities);

        void AddStaticEntity(GameEntity entity);
        void RemoveStaticEntity(GameEntity entity);

        IEnumerable<GameEntity> GetEntitiesOfRendererLayer(string layer);
        IEnumerable<GameEntity> GetEntities();
        IEnumerable<GameEntity> GetEntitiesOfType(GameEntityType type);
        IEnumerable<GameEntity> GetEntitiesOfTypes(params GameEntityType[] types);
        GameEntity GetGroundEntity(Cell cell);

        IEnumerable<GameEntity> GetEntitiesAt(Cell cell);
        IEnumerable<GameEntity> GetNonGroundEntitiesAt(Cell cell, bool ignoreAgents = false);
        IEnumerable<GameEntity> GetLayerEntitiesAt(Cell cell, string layerName);
        IEnumerable<GameEntity> GetNonGroundEntitiesAtOfTypes(Cell cell, params GameEntityType[] types);
    }
}
