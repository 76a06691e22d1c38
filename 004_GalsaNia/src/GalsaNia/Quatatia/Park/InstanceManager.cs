/*
 * Keeps the player's main park loaded and switches the current park between it, a friend's park
 * and a daily map, in response to bus messages. A switch shows the loading screen and then runs a
 * coroutine. After half a second it swaps _current and starts the target park manager's Load. That
 * Load's callback refreshes unique entities, announces the switch and hides the loading screen.
 * The _switching flag spans this whole sequence, and further switch requests are dropped until the
 * callback clears it. Friend instances are rebuilt on every visit. The daily map is kept for reuse
 * until its portal closes or the manager is deinitialized.
 */
using GalsaNia.Core.Game.Entities;
using System;
using System.Linq;
using System.Collections.Generic;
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
using System.Collections;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.LevelGeneration;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.DailyMap;
using GalsaNia.Quatatia.Modules.DailyMap.Messages;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Games.ZooMobile;

namespace GalsaNia.Quatatia.Park
{
    /// <summary>
    /// Priority 7 among the initializables; Initialize loads the main park.
    /// </summary>
    internal class InstanceManager : IInitializable, IInstanceManager
    {
        private readonly IMessageBus _messageBus;
        private readonly ParkService _parkService;
        private readonly IUserManager _userManager;

        private readonly ILevelGenerationManager _levelGenerator;

        /// <summary>
        /// Created once in the constructor and never replaced, so Main and IsMain always refer to
        /// the same instance.
        /// </summary>
        private readonly Instance _own;
        private Instance _friend;
        private Instance _dailyMap;
        /// <summary>
        /// Always one of _own, _friend or _dailyMap; it points at the new park before that park has
        /// finished loading.
        /// </summary>
        private Instance _current;
        private bool _switching = false;

        private IFollowerManager _followerManager;
        private ITerrain _terrain;

        public InstanceManager(IMessageBus messageBus, ParkService parkService, IUserManager userManager, ILevelGenerationManager levelGenerator, IFollowerManager followerManager, ITerrain terrain)
        {
            _messageBus = messageBus;
            _parkService = parkService;
            _userManager = userManager;
            _levelGenerator = levelGenerator;
            _followerManager = followerManager;
            _terrain = terrain;

            // The main park is built eagerly with user id "-1", but it is not loaded until
            // Initialize runs.
            _own = CreateInstance(InstanceType.Main, messageBus, parkService, userManager, "-1", followerManager);
            _current = _own;

            messageBus.Subscribe<SwitchToFriendParkMessage>(OnSwitchToFriendPark);
            messageBus.Subscribe<SwitchToOwnParkMessage>(OnSwitchToOwnPark);
            messageBus.Subscribe<SwitchToDailyMapMessage>(OnSwitchToDailyMap);
            messageBus.Subscribe<PortalClosedMessage>(OnPortalClosed);
        }

        // After the trigger (5) and gamble (6) services, which the park's objects ask as they spawn.
        public int PriorityNum { get { return 7; } }

        public bool Switching { get { return _switching; } }

        public Instance Main { get { return _own; } }
        public Instance Friend { get { return _friend; } }

        public Instance Current { get { return _current; } }

        /// <summary>
        /// Follows whichever park is current, so it changes during a switch before the new park has
        /// loaded.
        /// </summary>
        public MapTheme Theme { get { return _current.ParkManager.ParkData.Theme; } }

        /// <summary>
        /// Compares references, so a friend or daily park is never main.
        /// </summary>
        public bool IsMain { get { return _current == _own; } }

        public bool IsOwn { get { return _current.IsOwn; } }

        public IEnumerable<Instance> Instances
        {
            // Yields main first, then friend, then daily map, skipping any that are not loaded.
            get
            {
                if (_own != null)
                    yield return _own;

                if (_friend != null)
                    yield return _friend;

                if (_dailyMap != null)
                    yield return _dailyMap;
            }
        }

        private void OnPortalClosed(PortalClosedMessage obj)
        {
            ResetDailyMap();
        }

        public void ResetDailyMap()
        {
            // A second call, or one with no daily map, does nothing. If the daily map is current,
            // _current is left pointing at the disposed instance.
            if (_dailyMap != null)
            {
                _dailyMap.Dispose();
                _dailyMap = null;
            }
        }

        private Instance CreateInstance(InstanceType type, IMessageBus messageBus, ParkService parkService, IUserManager userManager, string userId, IFollowerManager followerManager)
        {
            // Friend parks get a SilentEntityManager; main and daily parks get a regular
            // EntityManager.
            IEntityManager entityManager = type == InstanceType.Friend ? new SilentEntityManager(messageBus) : new EntityManager(messageBus);
            IParkManager parkManager = CreateParkManager(type, messageBus, parkService, userManager, userId, entityManager, followerManager);

            return new Instance(entityManager, parkManager, type);
        }

        private IParkManager CreateParkManager(InstanceType type, IMessageBus messageBus, ParkService parkService, IUserManager userManager, string userId, IEntityManager entityManager, IFollowerManager followerManager)
        {
            switch (type)
            {
                case InstanceType.Main:
                    return new GalsaNia.Quatatia.Games.ZooMobile.ZooMobileParkManager(messageBus, parkService, entityManager, userManager, followerManager, _terrain);

                case InstanceType.Daily:
                    return new DailyMapParkManager(messageBus, parkService, entityManager, userManager, _levelGenerator, this, followerManager, _terrain);

                case InstanceType.Friend:
                    return new FriendParkManager(messageBus, parkService, entityManager, userManager, userId, _followerManager, _terrain);

                // An unrecognized type yields a null park manager, and Instance stores it as is.
                default:
                    return null;
            }
        }

        private void StartSwitching(InstanceType instanceType, Action switchAction)
        {
            // Unity runs a coroutine synchronously up to its first yield, so Switch sets
            // _switching before this method returns. A second request in the same frame is
            // therefore ignored.
            if (!_switching)
            {
                _messageBus.Publish(new ShowLoadingScreenMessage(string.Empty, this, instanceType));
                ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(Switch(switchAction));
            }
        }

        private IEnumerator Switch(Action switchAction)
        {
            _switching = true;

            // The half-second delay gives the loading screen time to appear before the park is
            // torn down.
            yield return new UnityEngine.WaitForSeconds(0.5f);

            _messageBus.Publish(new LoadingStartEvent(this, LoadingType.SpecialParkSwitch, 2.0f));
            _messageBus.Publish(new ParkSwitchingMessage(this));

            // The action only starts Load, so the park may still be loading when the asset unload
            // and collection below run.
            switchAction();

            UnityEngine.Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        private void OnSwitchToOwnPark(SwitchToOwnParkMessage m)
        {
            StartSwitching(InstanceType.Main, () =>
                {
                    // _friend is cleared before the swap so nothing reads the friend instance once
                    // it is disposed below.
                    Instance friend = _friend;
                    _friend = null;
                    Instance previous = _current;

                    _current = _own;
                    // The extension manager is pointed at the main park's data before its Load
                    // starts.
                    ServiceLocator.Instance.GetService<IExtensionManager>().SetPark(_current.ParkManager.ParkData);

                    // The park that was current before the switch is passed as the old park.
                    _current.ParkManager.Load(() => ParkSwitchedCallback(previous, _own, m.Callback));

                    // A daily map is not disposed here and stays available for the next daily
                    // switch. The friends window reopens only when leaving a friend's park.
                    if (friend != null)
                    {
                        friend.Dispose();
                        ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(WaitAndShowFriends(m.FriendsWindowDelay));
                    }
                });
        }

        void UpdateUniques()
        {
            // ToList fixes the set once, so both passes walk the same entities.
            IEnumerable<IUniqueEntity> entities = _current.EntityManager.GetEntities().SelectMany(e => e.GetModules<IUniqueEntity>()).ToList();
 
            // Every unique gets SetInstance before any gets AllUniquesUpdated, so each
            // notification sees all the others already updated.
            foreach (IUniqueEntity entity in entities)
            {
                entity.SetInstance();
            }


            foreach (IUniqueEntity entity in entities)
            {
                entity.AllUniquesUpdated();
            }
         }

        /// <summary>
        /// Back from a friend's park, the friend list opens again once the delay has passed.
        /// </summary>
        IEnumerator WaitAndShowFriends(float delay)
        {
            yield return new UnityEngine.WaitForSeconds(delay);
            _messageBus.Publish(new Navigate(this, typeof(FriendsWindow), NavigateAction.Show, WindowMode.ShowOverlay));
        }

        private void OnSwitchToFriendPark(SwitchToFriendParkMessage m)
        {
            StartSwitching(InstanceType.Friend, () =>
                    {
                        // A new friend instance is created on every switch; an earlier _friend is
                        // disposed once _current points at the new one.
                        Instance previousFriend = _friend;
                        // Uses the user id from the message; the old park passed to the callback
                        // is always the main one, even when the switch starts from another friend
                        // or a daily map.
                        Instance friend = CreateInstance(InstanceType.Friend, _messageBus, _parkService, _userManager, m.UserId, _followerManager);

                        _friend = friend;

                        _current = _friend;

                        // The lambda reads the _friend field when Load completes, not when it is
                        // created.
                        _friend.ParkManager.Load(() => ParkSwitchedCallback(_own, _friend, m.Callback));

                        if (previousFriend != null)
                            previousFriend.Dispose();
                    });
        }

        private void OnSwitchToDailyMap(SwitchToDailyMapMessage m)
        {
            StartSwitching(InstanceType.Daily, () =>
            {
                // The first visit creates the daily instance; later visits reuse it but still call
                // Load again.
                if (_dailyMap == null)
                {
                    Instance dailyMap = CreateInstance(InstanceType.Daily, _messageBus, _parkService, _userManager, "-1", _followerManager);
                    _dailyMap = dailyMap;
                    _current = _dailyMap;
                    _current.ParkManager.Load(() => ParkSwitchedCallback(_own, _dailyMap, m.Callback));
                }
                else
                {
                    _current = _dailyMap;
                    _current.ParkManager.Load(() => ParkSwitchedCallback(_own, _dailyMap, m.Callback));
                }
            });
        }
        
        private void ParkSwitchedCallback(Instance old, Instance @new, Action callback = null)
        {
            // Runs before ParkSwitchedMessage, so listeners see uniques already bound to the new
            // park.
            UpdateUniques();

            UnityEngine.Resources.UnloadUnusedAssets();
            _messageBus.Publish(new ParkSwitchedMessage(old, @new, this, @new.IsOwn));

            // Cleared before the caller's callback runs, so that callback may start another
            // switch.
            _switching = false;

            _messageBus.Publish(new HideLoadingScreenMessage(this));

            if (callback != null)
                callback();
        }

        /// <summary>
        /// Used only for the first load of the main park; unlike a switch, it publishes no
        /// ParkSwitchedMessage.
        /// </summary>
        void InitializedCallback()
        {
            _messageBus.Publish(new HideLoadingScreenMessage(this));
            UpdateUniques();
        }

        /// <summary>
        /// Reflects only the main park; friend and daily parks have no bearing on it.
        /// </summary>
        public bool IsInitialized { get { return _own.ParkManager.IsInitialized; } }

        public void Initialize()
        {
            _own.ParkManager.Load(InitializedCallback);
        }

        /// <summary>
        /// The main park is deinitialized but kept; friend and daily parks are disposed, and
        /// current falls back to main. The templates, fetched at login, are cleared only here.
        /// </summary>
        public void DeInitialize()
        {
            _own.ParkManager.DeInitialize();
            // This is where the login-fetched templates are cleared.
            ServiceLocator.Instance.GetService<IInitializableFactoryManager>().DeInitialize();

            if (_dailyMap != null)
            {
                _dailyMap.Dispose();
                _dailyMap = null;
            }

            if (_friend != null)
            {
                _friend.Dispose();
                _friend = null;
            }

            _current = _own;
        }
    }
}
