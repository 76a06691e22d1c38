/*
 * Holds one loaded park: its entity manager, its park manager and the kind of park it is. Dispose
 * follows the standard dispose pattern. An explicit call shuts down the park manager and then
 * disposes the entity manager. The finalizer path only marks the instance as disposed.
 */
using GalsaNia.Core.Game.Entities;
using System;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Util;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Modules.Loading.Scripts;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Modules.Loading;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.LevelGeneration;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.DailyMap;
using GalsaNia.Quatatia.Modules.DailyMap.Messages;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Terrain;


namespace GalsaNia.Quatatia.Park
{
    public class Instance : IDisposable
    {
        private InstanceType _type;
        [NonSerialized] private bool _disposed = false;

        public IEntityManager EntityManager { get; private set; }
        public IParkManager ParkManager { get; private set; }

        /// <summary>
        /// Every type except Friend counts as own, so a daily map is treated as the player's own
        /// park.
        /// </summary>
        public bool IsOwn { get { return _type != InstanceType.Friend; } }

        public bool IsDaily { get { return _type == InstanceType.Daily; } }

        public InstanceType Type { get { return _type; } }

        public Instance(IEntityManager entityManager, IParkManager parkManager, InstanceType type)
        {
            EntityManager = entityManager;
            ParkManager = parkManager;
            _type = type;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool explicitCall)
        {
            // Makes repeated Dispose calls, and the finalizer after a Dispose, do nothing.
            if (_disposed)
                return;

            // Owned managers are touched only on an explicit call; from the finalizer they may
            // already be finalized.
            if (explicitCall)
            {
                // The park manager is deinitialized before the entity manager it was built on is
                // disposed.
                ParkManager.DeInitialize();
                EntityManager.Dispose();
            }

            _disposed = true;
        }

        ~Instance()
        {
            // Runs only if Dispose was never called, since Dispose suppresses finalization.
            Dispose(false);
        }
    }
}
