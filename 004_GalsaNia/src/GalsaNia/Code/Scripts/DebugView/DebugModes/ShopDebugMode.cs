/*
 * Lists the villagers of the current instance that have both a VillagerDataProvider and a
 * VillagerBuildingModule, with one button each labelled by its template ID. Clicking publishes a
 * Navigate message on the message bus that shows the ShopWindow for that villager at its current
 * upgrade stage. Both services are resolved through EnsuredService, and nothing is listed until
 * the instance manager is ensured.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class ShopDebugMode : AbstractDebugMode
	{
		EnsuredService<IInstanceManager> _instances=new EnsuredService<IInstanceManager>();
		EnsuredService<IMessageBus> _bus=new EnsuredService<IMessageBus>();

		public ShopDebugMode()
		{
			
		}

		public override DebugViewCategory Category
		{
			get
			{
				return DebugViewCategory.QuickPlay;
			}
		}

		public override string Description
		{
			get {return "Open shops on the fly";}
		}

		public override string Name
		{
			get {return "Shop Debug Mode";}
		}

		public override int Priority
		{
			get {return 80;}
		}

		public override void PrintScrollViewContent()
		{
			if (_instances.Ensured)
			{
				IEnumerable<GameEntity> villagers=_instances.Service.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
				
				foreach (var villager in villagers)
				{
					VillagerDataProvider data=villager.GetModule<VillagerDataProvider>();
					// A villager lacking either module gets no button, because the shop action
					// needs both the template ID and the building's upgrade stage.
					if (data != null && villager.HasModule<VillagerBuildingModule>())
					{
						if (GUILayout.Button(data.Template.Id, BUTTON_STYLE))
						{
                            ShopWindowAction action = new ShopWindowAction(data.Template.Id, villager.GetModule<VillagerBuildingModule>().GetCurrentUpgradeStage());
							Navigate shop = new Navigate(this, typeof(ShopWindow), NavigateAction.Show, 
								WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowInventory, action, true, true, true, null){HideContextMenu =false,Music="merchant"};

							_bus.Service.Publish<Navigate>(shop);
						}
					}
				}
			}
		}

		public override void PrintStaticContent()
		{
		}
	}
}
