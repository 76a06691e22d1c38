/*
 * Keeps the daily map portal's timer and moves the player between their own park and the daily
 * map. _nextPortalOpens is the shared state: null means the portal is disabled, and a time that
 * has passed means it is open. User data, EnablePortal, OpenPortal and ClosePortal set it. Each
 * game tick checks whether the timer has run out and publishes PortalOpenedMessage once, guarded
 * by _portalOpened. Map switches go out as bus messages whose callback, OnSwitched, walks the
 * player to the daily map portal.
 */
using System;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.DailyMap.Messages;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Portals;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Messages;

namespace GalsaNia.Quatatia.Modules.DailyMap
{
    public class DailyMapManager : InitializableService, IDailyMapManager
    {
        EpochTime _nextPortalOpens;
        /// <summary>
        /// Set once the opened message has been sent for the current cycle, so OnGameTick won't
        /// send it again; ClosePortal clears it.
        /// </summary>
        bool _portalOpened;
        IGameConstants _constants;
        IInstanceManager _instanceManager;
        IProductManager _productManager;

        public DailyMapManager(IMessageBus messageBus, IGameConstants constants, IInstanceManager instanceManger, IProductManager products) : base(messageBus)
        {
            messageBus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
            _constants = constants;
            _instanceManager = instanceManger;
            _productManager = products;
        }

        public override int PriorityNum { get { return 4; } }
        public bool PortalEnabled { get { return _nextPortalOpens != null; } }
        public bool PortalOpen { get { return PortalEnabled && _nextPortalOpens.GetRemainingSeconds() <= 0; } }
        public EpochTime NextPortalOpens { get { return _nextPortalOpens; } }

        public void EnablePortal()
        {
            _nextPortalOpens = EpochTime.FromDelta((long)_constants.GetNumber("first_portal_cooldown_duration"));
        }

        public void OpenPortal()
        {
            // A time of now makes PortalOpen true at once, and setting _portalOpened here keeps
            // OnGameTick from publishing a second opened message.
            _nextPortalOpens = EpochTime.NOW();
            _portalOpened = true;

            _bus.Publish(new PortalOpenedMessage(this));
        }

        public void ClosePortal()
        {
            var dailyMapsEntered = (int)ServiceLocator.Instance.GetService<IStatistics>().GetStatValue("daily_maps_entered");
            // The cooldown starts at three hours and grows by one hour for each daily map entered,
            // capped by portal_cooldown_duration. With 2 maps entered it is (3+2)*3600 = 18000,
            // unless the constant is smaller.
            var nextPortalOpens = EpochTime.FromDelta(Math.Min((3 + dailyMapsEntered) * 60 * 60, (long)_constants.GetNumber("portal_cooldown_duration")));
            _nextPortalOpens = nextPortalOpens;
            _portalOpened = false;

            // When the player closes the portal while on the daily map, EnterPortal sends them
            // back, because it switches to the own park whenever the current instance is daily.
            if (_instanceManager.Current.IsDaily)
            {
                EnterPortal();
            }

            var townPortal = _instanceManager.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS).FirstOrDefault(e => e.GetModule<PortalDataProvider>().Template.Type == PortalType.town_portal);
            townPortal.GetModule<TownPortalModule>().Close();

            _bus.Publish(new PortalClosedMessage(this));
        }

        public void EnterPortal()
        {
            if (_instanceManager.Current.IsDaily)
            {
                _bus.Publish(new SwitchToOwnParkMessage(this, OnSwitched, 0));
            }
            else
            {
                _bus.Publish(new SwitchToDailyMapMessage(this, OnSwitched));
            }
        }

        void OnSwitched()
        {
            // First needs a daily map portal in the instance that is now current, and the player
            // walks to that portal's cell.
            var targetEntity = _instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS).First(e => e.GetModule<PortalDataProvider>().Template.Type == PortalType.daily_map_portal);
            PlayerModule.Instance.Owner.GetModule<GalsaNia.Quatatia.Modules.Agents.AgentModule>().Controller.MoveToCell(targetEntity.Spatial.Cell);
            PlayerModule.Instance.OnSwitchedMap();
        }

        protected override void InitializeSelf()
        {
            IsInitializedSelf = true;

            AddSubscribtionForCleanup(_bus.Subscribe<GameTickMessage>(OnGameTick));
        }

        protected override void DeInitializeSelf()
        {
        }

        void OnGameTick(GameTickMessage obj)
        {
            if (PortalOpen && !_portalOpened)
            {
                _portalOpened = true;
                _bus.Publish(new PortalOpenedMessage(this));
            }
        }

        private void OnUserReceived(UserDataReceivedMessage msg)
        {
            // The server value replaces the timer; a null here disables the portal.
            _nextPortalOpens = msg.UserData.NextPortalOpens;
        }
    }
}
