/*
 * Dwarf profession module that shows a gift pin once the villager's next gift time has passed.
 * Pressing that pin runs a CollectInhabitantGiftCommand, which restarts the timer.
 * UpdateSimulation keeps the pin in step on each update. AdvanceSimulation does nothing and the
 * context menu offers no buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Inhabitants.Commands;
using GalsaNia.Quatatia.Services;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Inhabitants.Messages;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Park;


namespace GalsaNia.Quatatia.Modules.Inhabitants.EntityModules
{
	public class VillagerInhabitantModule : VillagerProfessionModule, ISimulationListener, IPinActionHandler
	{
		private IMessageBus _bus;
		private IServiceLocator _serviceLocator;
		private PinModule _pinModule;

		/// <summary>
		/// CommitPinAction compares against the "gift_available" pin type, so the two strings must
		/// stay equal.
		/// </summary>
		protected readonly PinConfig PIN_QUEST_AVAILABLE = new PinConfig("gift_available", PinBaseType.Info,
			float.PositiveInfinity) {PinBaseType = PinBaseType.Info, IconName = "icon_product_present", OffsetY = 100,Depth = 2};
		

		public VillagerInhabitantModule(VillagerDataProvider dataProvider, IMessageBus bus, PinModule pinModule) : base(dataProvider, VillagerProfession.Dwarf)
		{
			_dataProvider = dataProvider;
			_bus = bus;
			
			_serviceLocator = ServiceLocator.Instance;
			_pinModule = pinModule;
		}

		#region Simulation
		
		public void AdvanceSimulation(ParkState state)
		{
		}

		public void UpdateSimulation()
		{
			PinConfig activePinConfig = null;
			// A disabled villager hides all of its pins, not only the gift pin.
			if (!_dataProvider.Enabled)
			{
				_pinModule.HideAllPins();
				return;
			}
			else
			{
				// Zero or negative remaining seconds means the gift is ready. While it stays
				// ready, ShowPin is called again on every update.
				if (_dataProvider.Data.NextGiftTime.GetRemainingSeconds() <= 0)
				{
					activePinConfig = PIN_QUEST_AVAILABLE;
				}
				else
				{
					_pinModule.HidePin(PIN_QUEST_AVAILABLE);
				}
			}

			if (activePinConfig != null)
			{
				_pinModule.ShowPin(activePinConfig);
			}
		}
		
		#endregion

		#region IContextMenuProvider implementation


		protected override IEnumerable<ContextMenuButtonConfig> GetContextMenuButtons()
		{
			List<ContextMenuButtonConfig> result = new List<ContextMenuButtonConfig>();
			return result;
		}
		
		#endregion
		
		#region IPinActionHandler implemetation

		public void CommitPinAction(PinConfig pinConfig)
		{
			// Any other pin type is ignored.
			if (pinConfig.PinType == "gift_available")
			{
				var command = new CollectInhabitantGiftCommand(_dataProvider);
				command.Execute();
			}
		}

        #endregion
    }
}
