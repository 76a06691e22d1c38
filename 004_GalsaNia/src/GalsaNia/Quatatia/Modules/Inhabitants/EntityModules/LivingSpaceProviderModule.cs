/*
 * Entity module that grants living space from a building's upgrade bonuses. A LIVING_SPACE bonus
 * passed to ApplyBonus raises the limit at once. When the park gains one of this building's
 * extensions and the building is not in shadows, the current stage's bonus is applied if exactly
 * one of its extensions is unlocked. The constructor subscribes to the bus, and Dispose must be
 * called to unsubscribe.
 */
using System;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inhabitants.Commands;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Inhabitants.EntityModules
{
	public class LivingSpaceProviderModule : IDisposable, IGameEntityModule, IUpgradeBonusHandler
	{
		private IMessageBus _bus;
		private MessageSubscriptionToken _parkExtendedToken;
		private IInstanceManager _instanceManager;

		public LivingSpaceProviderModule(IInstanceManager instanceManager, IMessageBus bus)
		{
			_bus = bus;
			_instanceManager = instanceManager;
			_parkExtendedToken = _bus.Subscribe<ParkExtendedMessage>(OnParkExtended);
		}

		private void OnParkExtended(ParkExtendedMessage obj)
		{
			var buildingDataProvider = Owner.GetModule<BuildingDataProvider>();
			// Only this building's own extensions matter, and a building in shadows gets nothing
			// here.
			if (buildingDataProvider.Data.extension_ids.FirstOrDefault(ext => ext == obj.ExtensionId) != null && !buildingDataProvider.InShadows)
			{
				var amountOfActiveExtensions = 0;
				foreach (var e in buildingDataProvider.Data.extension_ids)
				{
					if (_instanceManager.Current.ParkManager.ParkData.UnlockedExtensions.FirstOrDefault(each => each == e) != null)
					{
						amountOfActiveExtensions++;
					}
				}

				// The bonus is applied only when exactly one of the building's extensions counts
				// as unlocked. With two or more unlocked, nothing is added.
				if (amountOfActiveExtensions == 1)
				{
					// The upgrade stage is 1-based here: stage 1 reads upgrades[0].
					var upgradeTemplate = buildingDataProvider.Template.upgrades[buildingDataProvider.Data.UpgradeStage - 1];
					var bonus = upgradeTemplate.UpgradeBoni.FirstOrDefault(each => each.Type == UpgradeType.LIVING_SPACE);
					if (bonus != null)
					{
						var command = new IncreaseLivingSpaceCommand((int) bonus.Amount);
						command.Execute();
					}
				}
			}
		}

		#region IDisposable

		public void Dispose()
		{
			_bus.Unsubscribe(_parkExtendedToken);
		}

		#endregion

		#region IGameEntityModule implementation

		public GameEntity Owner { get; set; }

		#endregion

		#region IUpgradeBonusHandler

		public void ApplyBonus(VOUpgradeBonusTemplate bonus)
		{
			if (bonus.Type == UpgradeType.LIVING_SPACE)
			{
				var amount = (int) bonus.Amount;
				var command = new IncreaseLivingSpaceCommand(amount);
				command.Execute();
			}
		}

		#endregion
	}
}
