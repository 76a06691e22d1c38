/*
 * Behaviour of a town portal entity, whose open state is the Open flag on the shared portal data;
 * that flag also answers the "open" visual state. Clicking an open portal publishes a request to
 * switch from the daily map to the own park, or the other way round. Once the switch is done, the
 * player walks to the town portal of the new current instance. After arriving on the daily map, a
 * CloseTownPortalCommand also closes the portal again.
 */
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.DailyMap.Messages;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Scripts;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Modules.Portals {
	public class TownPortalModule : IGameEntityModule, IVisualStateProvider, IEntityClickedModule {
		private IMessageBus _messageBus;
		private IInstanceManager _instanceManager;
		private PortalDataProvider _dataProvider;

		public TownPortalModule(PortalDataProvider dataProvider, IInstanceManager instanceManager, IMessageBus messageBus) {
			_instanceManager = instanceManager;
			_messageBus = messageBus;
			_dataProvider = dataProvider;
		}

		public GameEntity Owner {
			get;
			set;
		}

		public bool IsOpen() {
			return _dataProvider.Data.Open;
		}

		public void Open() {
			_dataProvider.Data.Open = true;
		}

		public void Close() {
			_dataProvider.Data.Open = false;
		}

		public bool EntityClicked(bool ownPark) {
			// A closed portal ignores the click and returns false.
			if (!_dataProvider.Data.Open) {
				return false;
			}
			if (_instanceManager.Current.IsDaily) {
				_messageBus.Publish(new SwitchToOwnParkMessage(this, OnSwitched, 0));
			} else {
				_messageBus.Publish(new SwitchToDailyMapMessage(this, OnSwitchedToDailyMap));
			}
			return true;
		}

		private void OnSwitchedToDailyMap() {
			OnSwitched();
			// we can just close quietly here, 
			// better for UX and bugs with closeTownPortal calls in Dailymap Portal
			var command = new Quatatia.Modules.Portals.Commands.CloseTownPortalCommand();
			command.Execute();
		}

		private void OnSwitched() {
			// Runs after the switch, so Current is the destination instance; First throws if that
			// instance has no town portal.
			var gameEntity = _instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS)
				.First(e => e.GetModule<PortalDataProvider>().Template.Type == PortalType.town_portal);
			PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.MoveToCell(gameEntity.Spatial.Cell);
		}

		public bool HasVisualState(string state) {
			// Any other state name returns false.
			switch (state) {
				case "open":
					return _dataProvider.Data.Open;
			}
			return false;
		}
	}
}
