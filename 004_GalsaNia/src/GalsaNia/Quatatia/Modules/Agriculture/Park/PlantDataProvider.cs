/*
 * Holds a plant's persisted data and template, and drives most of its player-facing behaviour.
 * UpdateSeedState runs in the constructor and on every UpdateSimulation; the seed state it
 * computes feeds HasVisualState and decides what EntityClicked does. An empty plot in the player's
 * own park is removed, and a grown, fully watered plant is harvested if energy suffices.
 * UpdateSimulation also shows or hides the finish pin and the ready-to-harvest bulletin. The two
 * context menu buttons lead to FinishSeed, which prices and confirms acceleration, and to
 * AbortSeed, which confirms and then runs RemovePlantCommand.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Agriculture.Commands;
using GalsaNia.Quatatia.Modules.Agriculture.Scripts;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.InfoBulletin;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.WebServices.Batches;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using EpochTime = GalsaNia.Quatatia.Helper.EpochTime;
using Calculations = GalsaNia.Quatatia.Helper.Calculations;


namespace GalsaNia.Quatatia.Modules.Agriculture.Park
{
	public class PlantDataProvider : ParkObjectDataProvider<VOPlantTemplate, VOPlant>, IDisposable, IVisualStateProvider, IContextMenuProvider, IBulletinProvider, IContextMenuButtonProvider, IEntityClickedModule, ISimulationListener, IPinActionHandler
	{
		private const string TOOLTIP_TYPE = "field";

		private const string ACCELERATE_ICON = "beschleunigen";
		private const string ABORTSEED_ICON = "beenden";

		public static int InstanceCount;

		public VOPlant ThisPlant;
		private readonly IMessageBus _messageBus;
		private readonly IPaymentManager _paymentManager;
		private readonly IGameConstants _gameConstants;

		/// <summary>
		/// Holds one of the FILLAGE_ values or EMPTY; it is recomputed only by UpdateSeedState.
		/// </summary>
		private string _currentSeedState;
		private readonly EnergyEntityModule _energyModule;

		public PlantDataProvider(GameEntity owner, VOPlantTemplate template, VOPlant plant,
		                         IBatchManager executionBatchManager, IMessageBus bus, IPaymentManager paymentManager, IGameConstants gameConstants,
		                         EnergyEntityModule energyModule)
			: base(owner, template, plant, GameEntityTypeStone.PLANT, executionBatchManager)
		{
			createAction = "createPlant";
			updateAction = "updatePlant";

			ThisPlant = plant;
			_messageBus = bus;
			_paymentManager = paymentManager;
			_gameConstants = gameConstants;
			_energyModule = energyModule;
			UpdateSeedState();
		}

		#region Seed State
		/// <summary>
		/// Visual state names that HasVisualState compares against _currentSeedState.
		/// </summary>
		private static string FILLAGE_0 = "upgrade1";
		private static string FILLAGE_30 = "upgrade2";
		private static string FILLAGE_70 = "upgrade3";
		private static string FILLAGE_100 = "upgrade4";

		private static string EMPTY = "empty";

		public void FinishSeed()
		{
			var buyOption = _paymentManager.GetBuyOption("finish_seed_base");
			double factor = _gameConstants.GetNumber("accelerate_finish_seed_price");
			// The priced duration covers the current timer plus one full growth per watering still
			// needed, because each watering restarts the timer. For example, 120 s left, 2
			// waterings needed and a GrowthDuration of 300 give 120 + 2 * 300 = 720 s.
			long duration = CompletionTime.GetRemainingSeconds() + Data.RequiredWater * Template.GrowthDuration;
			uint price = Calculations.Price(buyOption.Amount, factor, duration);

			var voPrice = new VOPrice { Currency = buyOption.Currency, Amount = price };

			var request = new AccelerateSeedRequest(voPrice, this);
			// show popup on client side
			request.ShowConfirmationPopup(Services.Loca.Get("popup_accelerate_title"),
			                              Services.Loca.Get("popup_accelerate_seed_content"),
			                              delegate {
				// The payment request runs only from the confirm delegate, so nothing is executed
				// if the popup is not confirmed.
				_paymentManager.ExecuteRequest(request);
			}, ACCELERATE_ICON, confirmationText: "alert_button_yes");
		}

		public void AbortSeed()
		{
			//show popup, the actual abort command will be sent from a notification handler
			_messageBus.Publish(new ShowTextMessage(this,
			                                        Services.Loca.Get("popup_cancel_seed_content"),
			                                        Services.Loca.Get("popup_cancel_seed_title"),
			                                        icon: ABORTSEED_ICON,

			                                        buttons: new[] { new NotificationButton(Services.Loca.Get("alert_button_ok"), (notification =>
			{
				// RemovePlantCommand frees the grounds under the plant and removes this entity
				// from the park.
				RemovePlantCommand command = new RemovePlantCommand(this);
				command.Execute();
			}), NotificationButtonType.Blue) }

			) as ShowPopupMessage);

		}

		/// <summary>
		/// The ratio is the share of water still needed. With a template RequiredWater of 3, a
		/// remaining count of 3 gives a ratio of 1 and FILLAGE_0, and 2 gives 0.67 and FILLAGE_30.
		/// A count of 1 gives 0.33 and FILLAGE_70. A null CompletionTime gives EMPTY.
		/// </summary>
		void UpdateSeedState()
		{
			if (Data.CompletionTime != null)
			{
				// A template that needs no water gets a ratio of 1, so avoid dividing by zero.
				float ratio = Template.RequiredWater > 0 ? (float)Data.RequiredWater / (float)Template.RequiredWater : 1f;
				// FILLAGE_100 needs both no water left and an expired timer. A fully watered plant
				// that is still growing falls through to the ratio <= 1/3 branch and shows
				// FILLAGE_70. A template with no water need shows FILLAGE_0 while it grows.
				if (Template.RequiredWater == 0 || ratio == 0)
				{
					if (Data.CompletionTime.GetRemainingSeconds() <= 0)
					{
						_currentSeedState = FILLAGE_100;
						return;
					}
				}
				if (ratio <= 1f / 3f)
				{
					_currentSeedState = FILLAGE_70;
				}
				else if (ratio <= 2f / 3f)
				{
					_currentSeedState = FILLAGE_30;
				}
				else
				{
					_currentSeedState = FILLAGE_0;
				}

			}
			else
			{
				_currentSeedState = EMPTY;
			}
		}

		#endregion

		#region Properties

		public EpochTime CompletionTime
		{
			get { return Data.CompletionTime; }
		}

		/// <summary>
		/// Returns false while the growth timer still has time left, and true when there is no
		/// timer or it has run out.
		/// </summary>
		public bool AvoidContextMenuWhenHandled {
			get {
				if (Data.CompletionTime != null && Data.CompletionTime.GetRemainingSeconds() > 0)
				{
					return false;
				}
				return true;
			}
		}

		public Type ContextMenu {
			get { return typeof(PlantContextMenu); }
		}

		public UnityEngine.GameObject BulletinTarget {
			get { return Owner.Renderer != null ? (Owner.Renderer as MeshRenderModule).PrefabInstance : null; }
		}

		#endregion

		#region IContextMenuButton

		/// <summary>
		/// Yields two separate button configs, accelerate and abort. Both share one click delegate,
		/// which tells them apart by Icon.
		/// </summary>
		public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
		{
			var config = new ContextMenuButtonConfig();
			config.Icon = ACCELERATE_ICON;
			config.ToolTip = Services.Loca.Get("tooltip_accelerate");
			config.CloseOnClick = true;
			config.ClickDelegate = ContextMenuButtonClicked;
			yield return config;
			config = new ContextMenuButtonConfig();
			config.Icon = ABORTSEED_ICON;
			config.ToolTip = Services.Loca.Get("tooltip_abort");
			config.CloseOnClick = true;
			config.ClickDelegate = ContextMenuButtonClicked;
			yield return config;
		}

		/// <summary>
		/// Dispatches by icon constant, so the two button icons must stay distinct.
		/// </summary>
		private void ContextMenuButtonClicked(ContextMenuButton button)
		{
			if (button.Config.Icon == ACCELERATE_ICON)
			{
				FinishSeed();
			}
			else if (button.Config.Icon == ABORTSEED_ICON)
			{
				AbortSeed();
			}
		}

		#endregion

		#region ISimulationListener

		public void AdvanceSimulation(ParkState state)
		{

		}

		/// <summary>
		/// The plant counts as ready when the timer has expired and no water is needed. If the
		/// timer has expired but water is still needed, this method neither shows nor hides the
		/// finish pin; PlantWaterModule handles that state.
		/// </summary>
		public void UpdateSimulation()
		{
			if (Data.CompletionTime != null && Data.CompletionTime.GetRemainingSeconds() <= 0)
			{
				if (Data.RequiredWater <= 0)
				{
					Owner.GetModule<PinModule>().ShowPin(PinTemplate.PIN_FINISH);
					_messageBus.Publish(new ShowBulletinMessage(this, Modules.InfoBulletin.Messages.BulletinType.PlantReadyToHarvest, this, count: 1));
				}
			}
			else
			{
				_messageBus.Publish(new HideBulletinMessage(this, Modules.InfoBulletin.Messages.BulletinType.PlantReadyToHarvest, this));
				Owner.GetModule<PinModule>().HidePin(PinTemplate.PIN_FINISH);
			}
			// The seed state is refreshed on every update, so visuals follow timer expiry even
			// when the data has not changed.
			UpdateSeedState();
		}

		#endregion

		#region IPinActionHandler

		/// <summary>
		/// Only the finish pin is handled here; PlantWaterModule handles its own water pin.
		/// </summary>
		public void CommitPinAction(PinConfig pinConfig)
		{
			if (pinConfig.PinType == PinTemplate.PIN_FINISH.PinType)
			{
				Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
			}
		}

		#endregion

		#region IVisualStatetProvider

		public bool HasVisualState(string state)
		{
			return _currentSeedState == state;
		}
		#endregion

		#region EntityClicked
		/// <summary>
		/// Returns true when the click was handled. The empty-plot removal applies only in the
		/// player's own park and is checked before harvesting.
		/// </summary>
		public bool EntityClicked(bool ownPark)
		{

			if (_currentSeedState == EMPTY && ownPark)
			{
				RemovePlantCommand request = new RemovePlantCommand(this);
				request.Execute();
				return true;
			}
			else if (Data.CompletionTime != null && Data.CompletionTime.GetRemainingSeconds() <= 0 && Data.RequiredWater <= 0)
			{
				// Returns true even when energy is short, so the click counts as handled without
				// harvesting. With triggerMessage set, the energy module is asked to report the
				// shortage.
				if (!_energyModule.EnoughEnergy(Template.HarvestEnergy, triggerMessage: true))
				{
					return true;
				}
				// The pin and bulletin are hidden before the harvest command runs.
				Owner.GetModule<PinModule>().HidePin(PinTemplate.PIN_FINISH);
				_messageBus.Publish(new HideBulletinMessage(this, Modules.InfoBulletin.Messages.BulletinType.PlantReadyToHarvest, this));
				HarvestPlantCommand command = new HarvestPlantCommand(this);
				command.Execute();
				return true;
			}
			return false;
		}

		#endregion

		#region IInventoryPlaceable

		public override void CreateFromInventory(IInventorySlot inventorySlot)
		{
			var command = new CreatePlantCommand(inventorySlot, this, null);
			command.Execute();
		}

		#endregion

		#region Removal

		/// <summary>
		/// Hides the ready-to-harvest bulletin so it does not stay up after the plant is gone.
		/// </summary>
		public void Dispose()
		{
			
			_messageBus.Publish(new HideBulletinMessage(this, Modules.InfoBulletin.Messages.BulletinType.PlantReadyToHarvest, this));
		}

		#endregion
	}
}
