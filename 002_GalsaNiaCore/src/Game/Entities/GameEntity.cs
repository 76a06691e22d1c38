/*
 * A game object assembled from modules. Any object can be attached; those implementing
 * IGameEntityModule get this entity as Owner, and listener modules are told when the entity's
 * manager or state changes. Spatial and Renderer are stored apart from the module list. Disposal
 * disposes modules, clears their ownership and the list, and swaps in a do-nothing manager. The
 * setter turns null into NullEntityManager, so EntityManager is never null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities.Modules;

namespace GalsaNia.Core.Game.Entities
{
    public class GameEntity : IDisposable
    {
        /// <summary>
        /// Incremented per construction and decremented only in the finalizer, so it counts
        /// instances not yet finalized, whether disposed or not.
        /// </summary>
        public static int InstanceCount;

        public GameEntity()
        {
            InstanceCount += 1;
        }

        ~GameEntity()
        {
            InstanceCount -= 1;
            // Dispose(false) only sets the flag; modules aren't touched from the finalizer.
            Dispose(false);
        }

        #region Modules
        private readonly List<object> _modules = new List<object>();

        public ISpatialModule Spatial { get; set; }

        private IRenderModule _renderer;
        public IRenderModule Renderer
        {
            get { return _renderer; }
            set
            {
                _renderer = value;
                if (_renderer != null)
                {
                    _renderer.Owner = this;
                }
            }
        }
        #endregion

        private IEntityManager _entityManager = new NullEntityManager();
        public IEntityManager EntityManager
        {
            get { return _entityManager; }
            set
            {
                var oldManager = _entityManager;
                // Null becomes a fresh NullEntityManager, so callers can use EntityManager without
                // a null check; listeners get the previous manager and can read the new one from
                // the entity.
                _entityManager = value ?? new NullEntityManager();

                foreach (var managerListener in _modules.OfType<IGameEntityManagerListener>())
                    managerListener.OnNewEntityManager(oldManager);
            }
        }

        private GameEntityState _currentState = GameEntityState.Undefined;
        public GameEntityState CurrentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                var old = _currentState;
                _currentState = value;
                // Listeners are called on every assignment, even when the state is unchanged.
                foreach (var stateListener in _modules.OfType<IGameEntityStateListener>())
                    stateListener.OnEntityStateChanged(old, _currentState);
            }
        }

        [System.NonSerialized]
        private bool _disposed;
        public bool Disposed { get { return _disposed; } }

        public void AddModule(object module)
        {
            // Duplicates are allowed; Spatial and Renderer aren't in this list, so HasModule and
            // GetModule find them only if they are also added here.
            if (module is IGameEntityModule)
                (module as IGameEntityModule).Owner = this;
            _modules.Add(module);
        }

        public bool HasModule(Type t)
        {
            foreach (var m in _modules)
            {
                // IsInstanceOfType also matches subclasses and implemented interfaces, so a module
                // can satisfy several type queries.
                if (t.IsInstanceOfType(m))
                    return true;
            }
            return false;
        }

        public bool HasModule<T>()
        {
            return HasModule(typeof(T));
        }

        public IEnumerable<T> GetModules<T>()
        {
            return _modules.OfType<T>();
        }

        public T GetModule<T>()
        {
            // Returns the first match in insertion order, or default(T) (null for reference types)
            // if none match.
            for (int i = 0; i < _modules.Count; i++)
            {
                var m = _modules[i];
                if (typeof(T).IsInstanceOfType(m))
                    return (T)m;
            }
            return default(T);
        }

        public void RemoveModules<T>()
        {
            // Each matching module is disposed and released before the list removal below, which
            // uses the same type test.
            foreach (var m in GetModules<T>())
            {
                if (m is IDisposable) (m as IDisposable).Dispose();
                if (m is IGameEntityModule) (m as IGameEntityModule).Owner = null;
            }
            _modules.RemoveAll(module => typeof(T).IsInstanceOfType(module));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool explicitCall)
        {
            // Repeated calls do nothing after the first.
            if (_disposed)
                return;
            if (explicitCall)
            {
                foreach (var disposable in _modules.OfType<IDisposable>())
                    disposable.Dispose();
                // provided for consistency
                foreach (var owned in _modules.OfType<IGameEntityModule>())
                    owned.Owner = null;

                _modules.Clear();

                // The module list is already empty here, so this reset to NullEntityManager
                // notifies no manager listener.
                EntityManager = null;
                Renderer = null;
                Spatial = null;
            }

            _disposed = true;
        }

        #region NullEntityManager
        /// <summary>
        /// Default manager that stores nothing; adds and removes are ignored, and queries return
        /// empty sequences or null.
        /// </summary>
        private class NullEntityManager : IEntityManager, IDisposable
        {
            public void AddEntity(GameEntity ent)
            {
            }

            public IEnumerable<GameEntity> GetEntitiesOfRendererLayer(string layer)
            {
                return Enumerable.Empty<GameEntity>();
            }

            public IEnumerable<GameEntity> GetEntities()
            {
                return Enumerable.Empty<GameEntity>();
            }

            public void AddEntities(IEnumerable<GameEntity> entities, string layer)
            {
            }

            public void RemoveEntities(IEnumerable<GameEntity> entities)
            {
            }

            public void RemoveAllEntities()
            { }


            public IEnumerable<GameEntity> GetEntitiesOfType(GameEntityType type)
            {
                return GetEntities();
            }

            public GameEntity GetGroundEntity(Cell cell)
            {
                return null;
            }

            public IEnumerable<GameEntity> GetEntitiesAt(Cell cell) { return GetEntities(); }
            public IEnumerable<GameEntity> GetNonGroundEntitiesAt(Cell cell, bool ignoreAgents = false)
            {
                return GetEntities();
            }
            public IEnumerable<GameEntity> GetLayerEntitiesAt(Cell cell, string layerName) { return GetEntities(); }

            public IEnumerable<GameEntity> GetNonGroundEntitiesAtOfTypes(Cell cell, params GameEntityType[] types)
            {
                return GetEntities();
            }

            public void RemoveEntity(GameEntity entity) { }

            public void Dispose() { }

            public void AddStaticEntity(GameEntity entity)
            { }

            public void RemoveStaticEntity(GameEntity entity)
            { }

            public IEnumerable<GameEntity> GetStaticEntities()
            {
                return Enumerable.Empty<GameEntity>();
            }

            public IEnumerable<GameEntity> GetEntitiesOfTypes(params GameEntityType[] types)
            {
                return Enumerable.Empty<GameEntity>();
            }
        }
        #endregion
    }
}
