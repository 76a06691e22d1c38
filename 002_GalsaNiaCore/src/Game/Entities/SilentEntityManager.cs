/*
 * Stores entities in an EntityCollection and answers cell, layer and type queries from it without
 * publishing anything itself. Adding sets each entity's EntityManager to this manager; removing
 * clears it and disposes the entity, which empties its modules. Static entities sit in a separate
 * list that only the static-entity methods use. The layer filters read Renderer.Layer, so any
 * entity they examine must have a Renderer.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
    public class SilentEntityManager : IEntityManager, System.IDisposable
    {
        public const string LAYER_GAME_OBJECT = "GameObject";
        public const string LAYER_GROUND = "Ground";
        public const string LAYER_AGENT = "Agent";

        private readonly EntityCollection _entities;
        private readonly List<GameEntity> _staticEntities;

        public SilentEntityManager(IMessageBus messageBus)
        {
            _entities = new EntityCollection(messageBus);
            _staticEntities = new List<GameEntity>();
        }

        public void AddEntity(GameEntity entity)
        {
            // Takes the layer from the entity's renderer and goes through the virtual AddEntities,
            // so EntityManager's override also publishes for single additions.
            AddEntities(Enumerable.Repeat(entity, 1), entity.Renderer.Layer);
        }

        public void RemoveEntity(GameEntity entity)
        {
            RemoveEntities(Enumerable.Repeat(entity, 1));
        }

        #region IEntityManager Members

        public virtual void AddEntities(IEnumerable<GameEntity> entities, string layer = LAYER_GAME_OBJECT)
        {
            foreach (var entity in entities)
            {
                // The entity is attached to this manager before it enters the collection, and
                // manager listeners run at that point.
                entity.EntityManager = this;
                _entities.Add(entity);
            }
        }

        public virtual void RemoveEntities(IEnumerable<GameEntity> entities)
        {
            foreach (var entity in entities)
            {
                // Order matters: the entity leaves the collection, is detached (listeners get this
                // manager as the old one), and then is disposed, after which its module list is
                // empty.
                _entities.Remove(entity);
                entity.EntityManager = null;
                entity.Dispose();
            }
        }

        #endregion

        public IEnumerable<GameEntity> GetNonGroundEntitiesAt(Cell cell, bool ignoreAgents = false)
        {
            // With ignoreAgents, only game-object-layer entities occupying the cell are returned;
            // otherwise agent-layer entities whose Spatial.Cell equals the cell are appended,
            // found by scanning that layer rather than by occupancy.
            if (ignoreAgents)
                return _entities.GetEntitiesOccupying(cell.X, cell.Y).
                                 Where(each => each.Renderer.Layer == LAYER_GAME_OBJECT);
            else
                return _entities.GetEntitiesOccupying(cell.X, cell.Y).
                                 Where(each => each.Renderer.Layer == LAYER_GAME_OBJECT).
                                 Concat(_entities.GetEntitiesOfRendererLayer(LAYER_AGENT).
                                        Where(each => each.Spatial.Cell == cell));
        }

        public IEnumerable<GameEntity> GetEntitiesAt(Cell cell)
        {
            return _entities.GetEntitiesOccupying(cell.X, cell.Y);
        }

        public IEnumerable<GameEntity> GetLayerEntitiesAt(Cell cell, string layerName)
        {
            return _entities.GetEntitiesOccupying(cell.X, cell.Y).Where(each => each.Renderer.Layer == layerName);
        }

        public IEnumerable<GameEntity> GetNonGroundEntitiesAtOfTypes(Cell cell, params GameEntityType[] types)
        {
            // Entities without a template-name module are left out; types match through
            // GameEntityType.Equals, which compares type strings.
            return _entities.GetEntitiesOccupying(cell.X, cell.Y).
                             Where(entity => entity.HasModule<ITemplateNameProviderModule>() &&
                                                        types.Contains(entity.GetModule<ITemplateNameProviderModule>().
                                                        GameEntityType));
        }

        public GameEntity GetGroundEntity(Cell cell)
        {
            // SingleOrDefault returns null when no ground entity matches and throws when more than
            // one does.
            return _entities.GetEntitiesOccupying(cell.X, cell.Y).
                             SingleOrDefault(each => each.Renderer.Layer == LAYER_GROUND && each.Spatial.Cell == cell);
        }

        #region IEntityManager Members

        public IEnumerable<GameEntity> GetEntitiesOfRendererLayer(string layer)
        {
            return _entities.GetEntitiesOfRendererLayer(layer);
        }

        public IEnumerable<GameEntity> GetEntities()
        {
            // Returns the collection itself rather than a snapshot.
            return _entities;
        }

        public IEnumerable<GameEntity> GetEntitiesOfType(GameEntityType type)
        {
            return _entities.GetEntitiesOfTypeName(type);
        }

        public IEnumerable<GameEntity> GetEntitiesOfTypes(params GameEntityType[] types)
        {
            // Results are appended per type in argument order, so a type listed twice yields its
            // entities twice.
            var result = new List<GameEntity>();
            foreach (var entityType in types)
            {
                result.AddRange(_entities.GetEntitiesOfTypeName(entityType));
            }
            return result;
        }
        #endregion

        [System.NonSerialized]
        private bool _disposed;
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool explicitCall)
        {
            // Repeated calls do nothing; from the finalizer, _entities is not disposed.
            if (_disposed)
                return;
            if (explicitCall)
            {
                _entities.Dispose();
            }
            _disposed = true;
        }

        ~SilentEntityManager()
        {
            Dispose(false);
        }

        public IEnumerable<GameEntity> GetStaticEntities()
        {
            return _staticEntities;
        }

        #region IEntityManager Members

        public void AddStaticEntity(GameEntity entity)
        {
            // Duplicates are allowed, and Remove below drops only the first occurrence; static
            // entities aren't attached to this manager.
            _staticEntities.Add(entity);
        }

        public void RemoveStaticEntity(GameEntity entity)
        {
            _staticEntities.Remove(entity);
        }

        #endregion
    }
}
