/*
 * Entity module that places its owner on the terrain's spawn node for a given spawn point type.
 * Spawn moves the owner at once when the terrain has that node. Otherwise it subscribes to
 * WorldLoadedMessage and tries again each time a world loads, disposing the subscription once a
 * spawn succeeds. Dispose drops a pending subscription.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Terrain.Messages;

namespace GalsaNia.Quatatia.Terrain.Navigation
{
    public class SpawnModule : IGameEntityModule
    {
        private SpawnPointType _spawnPoint;
        private IMessageBus _messageBus;
        private ITerrain _terrain;
        private MessageSubscriptionToken _token;

        public SpawnModule(SpawnPointType spawnPoint, IMessageBus messageBus, ITerrain terrain)
        {
            _spawnPoint = spawnPoint;
            _messageBus = messageBus;
            _terrain = terrain;
        }

        #region IGameEntityModule implementation

        public GameEntity Owner { get; set; }

        #endregion

        public void Spawn()
        {
            var spawnNode = _terrain.GetSpawnPoint(_spawnPoint);
            if (spawnNode != null)
            {
                InternalSpawn(spawnNode);
                if (_token != null)
                {
                    _token.Dispose();
                }
            }
            else if (_token == null)
            {
                // Subscribes only while no token is held, so repeated failed spawns do not stack
                // handlers.
                _token = _messageBus.Subscribe<WorldLoadedMessage>(OnWorldChanged);
            }
        }

        private void OnWorldChanged(WorldLoadedMessage msg)
        {
            Spawn();
        }

        /// <summary>
        /// Override to change how the owner is placed; by default it moves to the node's centre
        /// converted by FromWorldCell.
        /// </summary>
        protected virtual void InternalSpawn(NavigationNode spawnNode)
        {
            Owner.Spatial.MoveTo(spawnNode.Center.FromWorldCell());
        }
        #region IDisposable implementation
        public void Dispose()
        {
            if (_token != null)
            {
                _token.Dispose();
                _token = null;
            }
        }
        #endregion
    }
}
