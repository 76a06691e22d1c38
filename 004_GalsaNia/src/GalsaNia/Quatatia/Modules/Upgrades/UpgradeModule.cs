/*
 * Entity module that tracks and drives one building's upgrades. The constructor links saved
 * `VOUpgrade` entries to their templates by id. `StartUpgrade` and `AccelerateUpgrade` go through
 * payment requests and publish `UpgradeChangedMessage`. `UpdateSimulation` sets the renderer state
 * to "upgrading" while an unfinished upgrade exists, and shows a finish pin and a ready bulletin
 * once its completion time has passed. Committing that pin hides both and runs
 * `FinishUpgradeCommand`. The current upgrade is the first unfinished entry in `CurrentUpgrades`.
 * The next possible upgrade is the template one stage above the target's stage, offered only while
 * nothing is running.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.InfoBulletin;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Upgrades.Commands;
using GalsaNia.Quatatia.Modules.Upgrades.Scripts;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Upgrades
{
	public class UpgradeModule: IDisposable, IGameEntityModule, IVisualStateProvider, IContextMenuProvider, IBulletinProvider, IContextMenuButtonProvider, IEntityClickedModule, ISimulationListener, IPinActionHandler
	{
		public IUpgradable UpgradeTarget;
		private readonly IMessageBus _messageBus;
		private readonly IPaymentManager _paymentManager;
		private readonly IGameConstants _gameConstants;

		/// <summary>
		/// Shared by `UpdateSimulation`, which shows it, and `CommitPinAction`, which matches on
		/// its `PinType` and hides it.
		/// </summary>
		protected readonly PinConfig _pinConfigFinishUpgrade = new PinConfig("finishUpgrade", PinBaseType.Info, Single.PositiveInfinity){IconName="produktion_fertig"};
        public UpgradeModule(IEnumerable<VOUpgradeTemplate> upgradeTemplates, List<VOUpgrade> upgrades, IUpgradable upgradable, IMessageBus messageBus, IPaymentManager paymentManager, IGameConstants gameConstants)
        {
			Templates=upgradeTemplates;
			CurrentUpgrades=upgrades;
			UpgradeTarget=upgradable;
			_messageBus=messageBus;
			_paymentManager=paymentManager;
			_gameConstants=gameConstants;
			// Must run after `Templates` and `CurrentUpgrades` are assigned, since it reads both.
			SetUpgradeTemplates ();
        }

		public GameEntity Owner
		{
			get;
			set;
		}
		
		public IEnumerable<VOUpgradeTemplate> Templates
		{
			get; private set;
			
		}
		
		public List<VOUpgrade> CurrentUpgrades 
		{
			get; private set;
		}
		
		private void SetUpgradeTemplates()
		{
			// A null upgrade list is allowed and leaves nothing to link.
			if(CurrentUpgrades!=null)
			{
				foreach(VOUpgrade upgrade in CurrentUpgrades)
				{
					// `First` throws `InvalidOperationException` if a saved upgrade id has no
					// matching template.
					upgrade.Template = Templates.First (template => template.Id == upgrade.UpgradeId);
				}
			}
		}

		public void StartUpgrade(VOUpgradeTemplate upgradeTemplate, VillagerBuilderModule builder)
		{
			StartUpgradeRequest request = new StartUpgradeRequest(this, upgradeTemplate, builder);
			_paymentManager.ExecuteRequest (request);
			// The change message is published right after the request is handed to the payment
			// manager.
			_messageBus.Publish(new UpgradeChangedMessage(this, Owner));
        }
		
		public void AccelerateUpgrade()
		{
			IPrice price=_paymentManager.GetBuyOption ("finish_upgrade_base");
			double priceMultiplier=_gameConstants.GetNumber("accelerate_finish_upgrade_price");
			// Uses the remaining seconds when a completion time exists, else the template's full
			// duration. For example, with no completion time and `UpgradeDuration` 3600, 3600
			// seconds go into `Calculations.Price` along with the base amount and the constant
			// multiplier.
			long remaining=CompletionTime!=null?CompletionTime.GetRemainingSeconds():GetCurrentUpgrade().Template.UpgradeDuration;
            uint calcuatedPrice = Calculations.Price(price.Amount, priceMultiplier, remaining);
			VOPrice vo=new VOPrice
			{
				Currency=price.Currency,
				Amount=calcuatedPrice
			};
			AccelerateUpgradeRequest request=new AccelerateUpgradeRequest(vo, this);
			// Payment and the change message happen only inside the confirm callback.
			request.ShowConfirmationPopup(Loca.Get("popup_accelerate_title"),Loca.Get("popup_accelerate_upgrade_content"),delegate(INotification notification){
				_paymentManager.ExecuteRequest(request);
				_messageBus.Publish(new UpgradeChangedMessage(this, Owner));
			},"beschleunigen",null,"alert_button_yes");
		}
		
		public int CurrentStage
		{ 
			get{return UpgradeTarget.UpgradeStage;}
		}
		
		public bool HasVisualState(string state)
		{
			if(CurrentUpgrades!=null)
			{
				for(int i=0;i<CurrentUpgrades.Count;i++)
				{
					// A visual state name is an upgrade id, active only once that upgrade is
					// finished.
					if(CurrentUpgrades[i].UpgradeId==state && CurrentUpgrades[i].Finished==true)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void SetRenderState(string state)
		{
			// Writes the renderer state only when it differs from the current one.
			if(state != Owner.Renderer.State)
			{
				Owner.Renderer.State = state;
			}
		}
		
		public EpochTime CompletionTime
		{
			get
			{
				VOUpgrade curUpgrade=GetCurrentUpgrade();
				return curUpgrade!=null?curUpgrade.CompletionTime:null;
			}
		}

		public VOUpgrade GetCurrentUpgrade()
		{
			if(CurrentUpgrades!=null)
			{
                // With several unfinished entries, the earliest in list order counts as current.
                return CurrentUpgrades.FirstOrDefault(e => !e.Finished);
			}
			return null;
		}
		
		public VOUpgradeTemplate GetNextPossibleUpgrade()
		{
			VOUpgrade curUpgrade=GetCurrentUpgrade();
			if(curUpgrade==null)
			{
				// For example, at `CurrentStage` 2 this returns the template with `Stage` 3, or
				// null if none exists.
				return Templates.FirstOrDefault(e=>e.Stage==(CurrentStage+1));
			}
			return null;
		}

        public bool AvoidContextMenuWhenHandled
        {
            get
            {
                VOUpgrade upgrade = GetCurrentUpgrade();
                // True when nothing is running or the running upgrade's time is up.
                return upgrade == null || upgrade.CompletionTime.GetRemainingSeconds() <= 0;
            }
        }

		public Type ContextMenu
		{
			get { return typeof(UpgradeContextMenu); }
		}
		
		public UnityEngine.GameObject BulletinTarget
		{
			get
			{
				// Returns the prefab instance of the mesh renderer, or null when the entity has no
				// renderer.
				return Owner.Renderer != null ? (Owner.Renderer as MeshRenderModule).PrefabInstance : null;
			}
		}

        /// <summary>
        /// Left empty. Upgrade state is evaluated only in `UpdateSimulation`.
        /// </summary>
        public void AdvanceSimulation(ParkState state)
        {
		}
		
        public void UpdateSimulation()
        {
            VOUpgrade currentUpgrade = GetCurrentUpgrade();
			if(currentUpgrade==null)
			{
                SetRenderState(null);
            }
			else
			{
            	SetRenderState("upgrading");
            	// Runs on each call while the time is up, so the pin and the bulletin are
            	// requested again on every update until the pin is committed.
            	if (currentUpgrade.CompletionTime!=null && currentUpgrade.CompletionTime.GetRemainingSeconds() <= 0)
            	{
            	    Owner.GetModule<PinModule>().ShowPin(_pinConfigFinishUpgrade);
					_messageBus.Publish(new ShowBulletinMessage(this, BulletinType.BuildingReady, this, 1));
            	}
			}
		}
		
		public void CommitPinAction(PinConfig pinConfig)
		{
            // Pins are matched by `PinType` only.
            if(pinConfig.PinType == _pinConfigFinishUpgrade.PinType)
            {				
				_messageBus.Publish(new HideBulletinMessage(this, BulletinType.BuildingReady, this));
				Owner.GetModule<PinModule>().HidePin(_pinConfigFinishUpgrade);
				// The current upgrade is read before the command executes, after the pin and
				// bulletin are hidden.
				FinishUpgradeCommand command=new FinishUpgradeCommand(this, GetCurrentUpgrade());
				command.Execute(); 
			}
		}

        public bool EntityClicked(bool ownPark)
		{
			VOUpgrade currentUpgrade = GetCurrentUpgrade();
            // At stage 0 with nothing running, a repair popup is shown and the method returns
            // true. Otherwise it returns false.
            if (CurrentStage == 0 && currentUpgrade == null)
            {                
                _messageBus.Publish<ShowPopupMessage>(new ShowTextMessage(this, Loca.Get("popup_building_needs_repair_content"),
                    Loca.Get("popup_building_needs_repair_title"), "icon_lock"));
                return true;
            }
			return false;
		}

        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
        {
			VOUpgrade currentUpgrade=GetCurrentUpgrade();
			// The accelerate button is offered only while an unfinished upgrade exists.
			if(currentUpgrade!=null)
			{
            	yield return new ContextMenuButtonConfig
	            {
	                Icon = "beschleunigen",
	                ToolTip = Loca.Get("tooltip_accelerate"),
	                CloseOnClick = true,
	                ClickDelegate = ContextMenuButtonClicked
	            };
			}
        }

        private void ContextMenuButtonClicked(ContextMenuButton button)
        {
            // Dispatches by icon name, which must match the icon set in `GetButtonConfig`.
            if (button.Config.Icon == "beschleunigen")
            {
                AccelerateUpgrade();
            }
        }

		public void Dispose()
		{
			// Removes any ready bulletin this module may have published.
			_messageBus.Publish(new HideBulletinMessage(this, BulletinType.BuildingReady, this));
		}

	}
}
