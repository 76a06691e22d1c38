/*
 * Window that lists the next available upgrade of each building in a swipe list and starts the
 * chosen one through a popup. `OnAwake` creates the content provider once and wires its update and
 * reset delegates. `Init` walks all building entities whose extension the user owns, asks each
 * `UpgradeModule` for its next possible upgrade, then pushes that list into the provider and the
 * provider into `SwipeListConfig`. `UpgradeSelected` uses the builder from the window action. It
 * finds the building that owns the chosen template and, if that upgrade is not already in its
 * list, publishes a `StartUpgradeNotification` popup.
 */
using UnityEngine;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Upgrades.Scripts;
using GalsaNia.Core.Service;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Upgrades.Scripts
{
	public class UpgradeWindow : BaseWindow<UpgradeWindowAction> 
	{
		public SwipeListConfig SwipeListConfig;
		
		private SwipeListContentProvider<UpgradeViewModel,VOUpgradeTemplate> _pageContentProvider;
		
		public override void OnAwake ()
		{
			base.OnAwake ();
			// The null check keeps repeated awakes from replacing a provider that
			// `SwipeListConfig` already holds.
			if(_pageContentProvider==null)
			{
				_pageContentProvider=new SwipeListContentProvider<UpgradeViewModel, VOUpgradeTemplate>(SwipeListConfig)
				{
					UpdateDelegate = UpdateUpgrade,
                    ResetDelegate = ResetUpgrade
				};
			}
		}

		protected override void Init ()
		{
			base.Init ();
			List<VOUpgradeTemplate> newUpgrades=new List<VOUpgradeTemplate>();
			IExtensionManager ext = _serviceLocator.GetService<IExtensionManager>();
			IEnumerable<GameEntity> buildings = _serviceLocator.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS);
            foreach (GameEntity building in buildings)
            {
                // Buildings whose extension ids the user lacks are skipped before any upgrade
                // lookup.
                if (!ext.HasUserExtension(building.GetModule<BuildingDataProvider>().Data.extension_ids))
                    continue;
                UpgradeModule module = building.GetModule<UpgradeModule>();
				if(module!=null)
				{
					// `GetNextPossibleUpgrade` returns null while an upgrade is running or when no
					// template exists for the next stage. Such null entries are still added, and
					// their view models get a null `Upgrade`.
					newUpgrades.Add (module.GetNextPossibleUpgrade ());
				}
			}
			// The provider is filled before it is handed to the config, so the list is built from
			// the fresh data.
			_pageContentProvider.UpdateData (newUpgrades);
			SwipeListConfig.UpdateDataProvider (_pageContentProvider);
		}

		public void UpgradeSelected(VOUpgradeTemplate upgrade)
		{
			// Nothing happens when the selected builder already has an assigned upgrade.
			if(_windowAction.SelectedBuilder.AssignedUpgrade==null)
			{
				IEnumerable<GameEntity> buildings = _serviceLocator.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS);
				foreach (GameEntity building in buildings)
	            {
	                UpgradeModule module = building.GetModule<UpgradeModule>();
					if(module!=null)
					{ 
						// `VOUpgradeTemplate` does not override `Equals`, so this match needs the
						// same template instance that the module holds.
						if(module.Templates.Contains(upgrade))
						{
							// An upgrade id that already appears in the building's list, finished
							// or not, shows no popup.
							if(!module.CurrentUpgrades.Any(e=>e.UpgradeId==upgrade.Id))
							{
								StartUpgradeNotificationData startUpgradeNotificationData=
									new StartUpgradeNotificationData(){Upgrade=upgrade, UpgradeModule=module, Builder=_windowAction.SelectedBuilder};
								_bus.Publish(new ShowPopupMessage(this,
			                        new NotificationConfig(typeof(StartUpgradeNotification), new NotificationButton[0], startUpgradeNotificationData)));
							}
							// The search stops at the first module that owns the template, whether
							// or not a popup was shown.
							break;
						}
					}
				}
			}
		}

		private void UpdateUpgrade (UpgradeViewModel vm, VOUpgradeTemplate data, int index)
		{
			vm.Upgrade=data;
		}
		
		private void ResetUpgrade(UpgradeViewModel vm, int index)
		{
			// Clears the slot so the tooltip trigger's `MayTrigger` check sees no upgrade.
			vm.Upgrade=null;
		}
	}
}
