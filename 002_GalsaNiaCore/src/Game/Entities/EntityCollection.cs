/*
 * Keeps a set of game entities indexed three ways: by occupied grid cell, by template type name
 * and by renderer layer. The indexes stay current through subscriptions to move, rotate and deform
 * messages on the bus. Each such message for a contained entity triggers a full unregister
 * followed by a register, which rebuilds every index entry from the entity's current state.
 * _positionsByEntity is both the membership set behind Contains, Count and enumeration, and the
 * record of the cells an entity was indexed under. Dispose ends the subscriptions and disposes
 * every contained entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
    internal class EntityCollection : ICollection<GameEntity>, IDisposable
    {
        /// <summary>
        /// Outer key is the cell's X and inner key its Y, so cell (3,5) is found at [3][5]; emptied
        /// inner sets are never removed.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, HashSet<GameEntity>>> _entitiesByYbyX;
        /// <summary>
        /// Holds an array copy of OccupiedCells taken at registration. Unregistering relies on it
        /// because, when a message arrives, the live OccupiedCells may already describe the new
        /// position.
        /// </summary>
        private readonly Dictionary<GameEntity, IList<Cell>> _positionsByEntity;
        private readonly Dictionary<string, HashSet<GameEntity>> _entitiesByType;
        /// <summary>
        /// Kept only so Dispose can end the three bus subscriptions.
        /// </summary>
        private readonly MessageSubscriptionToken[] _subscriptionTokens;
        private readonly Dictionary<string, HashSet<GameEntity>> _entitiesByLayer; 

        public EntityCollection(IMessageBus messageBus)
        {
            _positionsByEntity = new Dictionary<GameEntity, IList<Cell>>();
            _entitiesByYbyX = new Dictionary<int, Dictionary<int, HashSet<GameEntity>>>();
            _entitiesByType = new Dictionary<string, HashSet<GameEntity>>();
            _entitiesByLayer = new Dictionary<string, HashSet<GameEntity>>();
            _subscriptionTokens = new[]
                                  {
                                      messageBus.Subscribe<EntityRotatedMessage>(OnEntityRotated),
                                      messageBus.Subscribe<EntityMovedMessage>(OnEntityMoved),
                                      messageBus.Subscribe<EntityDeformedMessage>(OnEntityDeformed)
                                  };
        }

        public IEnumerator<GameEntity> GetEnumerator()
        {
            return _positionsByEntity.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(GameEntity item)
        {
            RegisterEntity(item);
        }

        public void Clear()
        {
            // Copies to an array first because UnregisterEntity removes keys from the dictionary
            // being enumerated.
            foreach (var gameEntity in this.ToArray())
                UnregisterEntity(gameEntity);
        }

        public bool Contains(GameEntity item)
        {
            return _positionsByEntity.ContainsKey(item);
        }

        public void CopyTo(GameEntity[] array, int arrayIndex)
        {
            _positionsByEntity.Keys.CopyTo(array, arrayIndex);
        }

        public bool Remove(GameEntity item)
        {
            // The check is required because UnregisterEntity indexes the type and layer
            // dictionaries directly and would throw for an unknown entity.
            if (!Contains(item))
                return false;

            UnregisterEntity(item);

            return true;
        }

        public int Count
        {
            get
            {
                return _positionsByEntity.Keys.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Adds the entity to the type, cell and layer indexes. HashSets make repeated adds
        /// harmless. Entities without a template module are filed under "unknown".
        /// </summary>
        private void RegisterEntity(GameEntity item)
        {
            string templateName = GetTemplateName(item);
            if (!_entitiesByType.ContainsKey(templateName))
                _entitiesByType.Add(templateName, new HashSet<GameEntity>());
            _entitiesByType[templateName].Add(item);

            foreach (var cell in item.Spatial.OccupiedCells)
            {
                var x = cell.X;
                var y = cell.Y;
                if (!_entitiesByYbyX.ContainsKey(x))
                {
                    _entitiesByYbyX.Add(x, new Dictionary<int, HashSet<GameEntity>>());
                }

                if (!_entitiesByYbyX[x].ContainsKey(y))
                {
                    _entitiesByYbyX[x].Add(y, new HashSet<GameEntity>());
                }

                _entitiesByYbyX[x][y].Add(item);
            }

            // The cell snapshot is stored only when missing; ReRegisterEntity still refreshes it
            // because UnregisterEntity removes the entry first.
            if (!_positionsByEntity.ContainsKey(item))
            {
                _positionsByEntity.Add(item,  item.Spatial.OccupiedCells.ToArray());
            }
          
            // Renderer.Layer is used as a dictionary key, so it must not be null.
            if (!_entitiesByLayer.ContainsKey(item.Renderer.Layer))
            {
                _entitiesByLayer.Add(item.Renderer.Layer, new HashSet<GameEntity>());
            }
            _entitiesByLayer[item.Renderer.Layer].Add(item);
        }

        /// <summary>
        /// Reads the template name and layer live, so they must match what they were at
        /// registration or the wrong set (or a missing key) is hit. Cells come from the stored
        /// snapshot, not the current spatial state.
        /// </summary>
        private void UnregisterEntity(GameEntity item)
        {
            _entitiesByType[GetTemplateName(item)].Remove(item);
            if (_positionsByEntity.ContainsKey(item))
            {
                foreach (var cell in _positionsByEntity[item])
                {
                    _entitiesByYbyX[cell.X][cell.Y].Remove(item);
                }
            }            

            _positionsByEntity.Remove(item);

            _entitiesByLayer[item.Renderer.Layer].Remove(item);
        }

        /// <summary>
        /// Order matters: unregistering first clears the old snapshot so RegisterEntity stores a
        /// fresh one.
        /// </summary>
        private void ReRegisterEntity(GameEntity entity)
        {
            UnregisterEntity(entity);
            RegisterEntity(entity);
        }

        /// <summary>
        /// Matches the TypeString key written by GetTemplateName. An unknown type yields an empty
        /// sequence; otherwise the internal set itself is returned.
        /// </summary>
        public IEnumerable<GameEntity> GetEntitiesOfTypeName(GameEntityType type)
        {
            return !_entitiesByType.ContainsKey(type.TypeString)
                       ? Enumerable.Empty<GameEntity>()
                       : _entitiesByType[type.TypeString];
        }


        /// <summary>
        /// The bus delivers messages for every entity, so only members of this collection are
        /// reindexed.
        /// </summary>
        private void OnEntityMoved(EntityMovedMessage obj)
        {
            if (Contains(obj.Entity))
                ReRegisterEntity(obj.Entity);
        }

        private void OnEntityRotated(EntityRotatedMessage obj)
        {
            if (Contains(obj.Entity))
                ReRegisterEntity(obj.Entity);
        }

        private void OnEntityDeformed(EntityDeformedMessage obj)
        {
            if (Contains(obj.Entity))
                ReRegisterEntity(obj.Entity);
        }

        /// <summary>
        /// Uses the first ITemplateNameProviderModule found; with none, the fallback name "unknown"
        /// is used.
        /// </summary>
        private static string GetTemplateName(GameEntity item)
        {
            var templateNameModule = item.GetModules<ITemplateNameProviderModule>().FirstOrDefault();
            var templateName = "unknown";
            if (templateNameModule != null)
                templateName = templateNameModule.GameEntityType.TypeString;
            return templateName;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// On the finalizer path (explicitCall false) only the flag is set; tokens and entities are
        /// touched only on an explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool explicitCall)
        {
            if (_disposed)
                return;

            if (explicitCall)
            {
                foreach (var messageSubscriptionToken in _subscriptionTokens)
                    messageSubscriptionToken.Dispose();

                foreach (var entity in this) entity.Dispose();
            }

            _disposed = true;
        }

        [NonSerialized] private bool _disposed;

        ~EntityCollection()
        {
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Returns the internal set for cell (x, y), or an empty sequence when nothing was ever
        /// indexed there.
        /// </summary>
        public IEnumerable<GameEntity> GetEntitiesOccupying(int x, int y)
        {
            return _entitiesByYbyX.ContainsKey(x) && _entitiesByYbyX[x].ContainsKey(y)
                       ? _entitiesByYbyX[x][y]
                       : Enumerable.Empty<GameEntity>();
        }

        /// <summary>
        /// Same lookup pattern as the type index, keyed by the renderer's Layer string.
        /// </summary>
        public IEnumerable<GameEntity> GetEntitiesOfRendererLayer(string layer)
        {
            return !_entitiesByLayer.ContainsKey(layer)
                       ? Enumerable.Empty<GameEntity>()
                       : _entitiesByLayer[layer];
        }
    }
}
