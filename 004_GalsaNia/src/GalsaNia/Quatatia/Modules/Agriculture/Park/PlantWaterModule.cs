/*
 * Handles the watering side of a plant, reading its state from the shared PlantDataProvider. On
 * each simulation update, it shows the water pin and the needs-water bulletin while the timer has
 * expired and water is still needed, and hides them otherwise. A click in that state selects a
 * matching tool slot or shows which tool is missing. A hit is accepted by HandlesHit only when the
 * correct tool is equipped. It then checks energy, runs WaterPlantCommand, plays a water effect
 * and hides the pin.
 */
using System;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Agriculture.Commands;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.InfoBulletin;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agriculture.Park
{
	public class PlantWaterModule : IDisposable, IGameEntityModule, IBulletinProvider, IEntityClickedModule, IHittableEntity, ISimulationListener, IPinActionHandler
	{
		private IToolsManager _toolsManager;
		private PlantDataProvider _dataProvider;
		private EnergyEntityModule _energyModule;
		private IMessageBus _messageBus;

		/// <summary>
		/// The infinite duration and RemoveOnClick = false keep the pin up until OnHit or
		/// UpdateSimulation hides it.
		/// </summary>
		protected readonly PinConfig PIN_WATER = new PinConfig("water_plant", PinBaseType.Info, float.PositiveInfinity) { IconName = "giessen", RemoveOnClick = false };

		public PlantWaterModule(GameEntity entity, IToolsManager toolsManager, PlantDataProvider dataProvider, EnergyEntityModule energyModule, IMessageBus messageBus)
		{
			Owner = entity;
			_toolsManager = toolsManager;
			_dataProvider = dataProvider;
			_energyModule = energyModule;
			_messageBus = messageBus;
		}

		#region GameEntityModule
		public GameEntity Owner { get; set; }
		#endregion

		#region IEntityClickedModule

		/// <summary>
		/// Returns true only when the plant needs water and a slot matching the template's activity
		/// types was found and selected. Without a slot, the missing tool is shown and false is
		/// returned.
		/// </summary>
		public bool EntityClicked (bool ownPark)
		{
			if (_dataProvider.CompletionTime != null && _dataProvider.CompletionTime.GetRemainingSeconds() <= 0 && _dataProvider.Data.RequiredWater > 0)
			{
				IInventorySlot slot = _toolsManager.GetAndSelectSlotForActivityTypes (_dataProvider.Template.ActivityTypes);
				if (slot == null)
				{
					_toolsManager.VisualizeMissingTool (_dataProvider.Template.ActivityTypes, Owner);
					return false;
				}
				return true;
			}

			return false;
		}

		public bool BlockHits()
		{
			return false;
		}

		#endregion

		#region IInteractableEntity

		/// <summary>
		/// Uses the same three conditions as EntityClicked, and also requires a correctly equipped
		/// tool slot.
		/// </summary>
		public bool HandlesHit()
		{
			return _dataProvider.CompletionTime != null && _dataProvider.CompletionTime.GetRemainingSeconds() <= 0 && _dataProvider.Data.RequiredWater > 0 && _toolsManager.GetEquipmentSlotIfCorrect(_dataProvider.Template.ActivityTypes) != null;
		}

		public bool NeedsTool
		{
			get { return true; }
		}
		public bool UseTool
		{
			get { return true; }
		}

		public GameObject BulletinTarget {
			get { return Owner.Renderer != null ? (Owner.Renderer as MeshRenderModule).PrefabInstance : null; }
		}

		public void OnHit(Vector3 hitPosition)
		{
			// Energy is checked before the command, because WaterPlantCommand spends WaterEnergy
			// without checking it.
			if (!_energyModule.EnoughEnergy(_dataProvider.Template.WaterEnergy, triggerMessage: true))
			{
				return;
			}
			// The same lookup that HandlesHit used to accept the hit.
			IInventorySlot slot = _toolsManager.GetEquipmentSlotIfCorrect(_dataProvider.Template.ActivityTypes);
			WaterPlantCommand command = new WaterPlantCommand(_dataProvider, slot);
			command.Execute();
			// The effect plays only when the slot's item carries ITool data; the tool's product id
			// is passed as the effect's tool name.
			ITool tool = slot.Item.GetExtensionData<ITool> ();
			if (tool != null)
			{
				ShowHarvestEffect (hitPosition, tool.UserProduct.ProductId);
			}
			Owner.GetModule<PinModule>().HidePin(PIN_WATER);
		}
		#endregion

		#region IPinActionHandler

		public void CommitPinAction(PinConfig pinConfig)
		{
			if (pinConfig.PinType == PIN_WATER.PinType)
			{
				Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
			}
		}

		#endregion

		#region ISimulationListener

		public void AdvanceSimulation(ParkState state)
		{

		}

		/// <summary>
		/// The water pin and bulletin appear only while the timer has expired and water is still
		/// needed. Every other state hides them, including a timer that is still running after a
		/// watering.
		/// </summary>
		public void UpdateSimulation()
		{
			if (_dataProvider.CompletionTime != null && _dataProvider.CompletionTime.GetRemainingSeconds() <= 0)
			{
				if (_dataProvider.Data.RequiredWater > 0)
				{
					Owner.GetModule<PinModule>().ShowPin(PIN_WATER);
					_messageBus.Publish(new ShowBulletinMessage(this, BulletinType.PlantNeedsWater, this, count: 1));
				}
				else
				{
					Owner.GetModule<PinModule>().HidePin(PIN_WATER);
					_messageBus.Publish(new HideBulletinMessage(this, BulletinType.PlantNeedsWater, this));
				}
			}
			else
			{
				Owner.GetModule<PinModule>().HidePin(PIN_WATER);
				_messageBus.Publish(new HideBulletinMessage(this, BulletinType.PlantNeedsWater, this));
			}
		}

		#endregion

		/// <summary>
		/// The effect runs from the plant's center cell to the hit position, using the fixed water
		/// effect name.
		/// </summary>
		public void ShowHarvestEffect(Vector3 position, string toolName, bool _toolIsUsed = false)
		{
			var effect = new HarvestVisualEffect(_dataProvider.Owner.Spatial.CenterCell.ToWorldPos(),
			                                     position,
			                                     "HarvestEffect_water",
			                                     toolName,
			                                     null,
			                                     _toolIsUsed);
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new EffectMessage(this, effect));
		}

		/// <summary>
		/// Hides the needs-water bulletin so it does not stay up after the entity is gone.
		/// </summary>
		public void Dispose()
		{
			_messageBus.Publish(new HideBulletinMessage(this, BulletinType.PlantNeedsWater, this));
		}
	}
}
