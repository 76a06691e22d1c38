/*
 * Drives the player's harvesting of a non-premium material supplier. Clicks and tool hits go to
 * Harvest, which counts clicks down and runs a harvest command once the count reaches zero. A
 * static LastClickedInstance lets only one supplier keep a partial countdown: switching to another
 * supplier resets the previous one. Two pins are used: an info pin shown while the player is in
 * the trigger area, and a progress pin that reads its values from this module. Emptiness comes
 * from the data provider's quarry count and completion timer, and tool and energy checks go
 * through the tools manager and the entity's EnergyEntityModule.
 */
using System;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Extension.Messages;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.MaterialSupplier.Commands;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Park.MaterialSupplier.EntityModules
{
    /// <summary>
    /// Harvest module for material suppliers.
    /// </summary>
    public class HarvestMaterialSupplierModule : IGameEntityModule, IEnergyConsumer, IPlayerTriggerHandler, IPinProgressProvider, IEntityClickedModule, IHittableEntity, IPinActionHandler
    {
		/// <summary>
		/// Reference to last instance of this module that was clicked by a user.
		/// Need to reset clicks when a new object was clicked before the last one was fully harvested.
		/// </summary>
		static HarvestMaterialSupplierModule LastClickedInstance;
		
		/// <summary>
		/// Shared with the entity's other modules; supplies the template (clicks, energy, activity
		/// types) and the live supplier data.
		/// </summary>
		private MaterialSupplierDataProvider _dataProvider;
		/// <summary>
		/// How often the Harvest needs to be triggered while this module is active
		/// </summary>
		private int _clicksLeft;
        /// <summary>
        /// Selects the fitting tool slot and shows the missing-tool hint when none fits.
        /// </summary>
        private IToolsManager _toolsManager;
        IMessageBus _messageBus;
        PinConfig _harvestPin;
        PinConfig _harvestProgressPin;
        EnergyEntityModule _energyModule;

        /// <summary>
        /// MaterialSupplierFactory passes in the EnergyEntityModule it has just added to the same
        /// entity.
        /// </summary>
        public HarvestMaterialSupplierModule(MaterialSupplierDataProvider dataProvider, IMessageBus messageBus, IToolsManager toolsManager, EnergyEntityModule energyModule)
		{
			_dataProvider = dataProvider;
			_toolsManager = toolsManager;
            _messageBus = messageBus;
            _energyModule = energyModule;

            // The icon falls back in order: the skin of the first required tool, then the
            // template's PinIcon if it is non-empty, then a fixed icon name.
            var fittingTools = _toolsManager.GetRequiredToolsForActivityTypes(_dataProvider.Template.ActivityTypes);

            string icon = fittingTools.Count() > 0 ? fittingTools.First().ProductTemplate.Skin :
                          !string.IsNullOrEmpty(dataProvider.Template.PinIcon) ? dataProvider.Template.PinIcon : "ernten";

            _harvestPin = new PinConfig("harvest_supplier_pin", PinBaseType.Info)
            {
                RemoveOnClick = false,
                IconName = icon
            };

            // Data = this makes this module the progress provider, so the bar shows
            // CurrentProgressAmount out of MaxProgressAmount.
            _harvestProgressPin = new PinConfig("harvest_supplier_progress_pin", PinBaseType.Progress)
            {
                RemoveOnClick = false,
                IconName = icon,
                Data = this,
                Depth = 2
            };
        }

		public GameEntity Owner { get; set; }

        /// <summary>
        /// Is this suppler empty?
        /// </summary>
		bool IsEmpty { 
            get { 
                // This is the same test as the data provider's CheckState: empty when no quarries
                // remain, or while a set completion timer still has seconds left.
                return _dataProvider.QuarriesLeft <= 0 || (_dataProvider.Data.CompletionTime != null &&
                        _dataProvider.Data.CompletionTime.GetRemainingSeconds() > 0);
            }
        }

        /// <summary>
        /// Progress bar data for progress bar pin
        /// </summary>
        public int CurrentProgressAmount { get => _dataProvider.Template.ClicksNeeded - _clicksLeft + 1; }
        /// <summary>
        /// Example with ClicksNeeded 3: after the first click _clicksLeft is 2 and the bar shows 2
        /// of 3. After the second click it is 1, showing 3 of 3. The third click harvests and
        /// resets the count to 3.
        /// </summary>
        public int MaxProgressAmount { get => _dataProvider.Template.ClicksNeeded; }
        public bool AnimateProgress { get => true; }
        public int EnergyNeeded { get => _dataProvider.Template.EnergyNeeded; }
        public bool BlockHits() { return false; }

        /// <summary>
        /// A hit is taken only when the supplier has material, is not in shadows, needs a tool, and
        /// the currently equipped slot fits its activity types.
        /// </summary>
        public bool HandlesHit() { return !IsEmpty && !_dataProvider.InShadows && !_dataProvider.Template.ActivityTypes.Contains(ActivityType.NONE) && _toolsManager.GetEquipmentSlotIfCorrect(_dataProvider.Template.ActivityTypes) != null; }

        /// <summary>
        /// Needs tools to be used.
        /// </summary>
        public bool NeedsTool
        {
            get { return !_dataProvider.Template.ActivityTypes.Contains(ActivityType.NONE); }
        }

        /// <summary>
        /// Tool is used on hit
        /// </summary>
        public bool UseTool
        {
            get => true;
        }

        /// <summary>
        /// Called when a hit is triggered
        /// </summary>
        public void OnHit(Vector3 hitPosition)
        {
            // This returns null when the equipped item does not fit the activity types, which
            // triggers the missing-tool hint.
            IInventorySlot activeSlot = _toolsManager.GetEquipmentSlotIfCorrect(_dataProvider.Template.ActivityTypes);

            if (activeSlot == null)
            {
                _toolsManager.VisualizeMissingTool(_dataProvider.Template.ActivityTypes, this.Owner);
            }
            else if (_energyModule.EnoughEnergy(_dataProvider.Template.EnergyNeeded))
            {
                // The effect is only shown when the item carries tool data, but the harvest runs
                // either way. If energy is insufficient, neither happens.
                var tool = activeSlot.Item.GetExtensionData<ITool>();

                if (tool != null) 
                {
                    ShowHarvestEffect(hitPosition, tool.UserProduct.ProductId);
                }

                // The slot reaches only the harvest command. The click count still drops by 1 per
                // hit, because Harvest calls UpdateClicks(null).
                Harvest(activeSlot);
            }
        }

        /// <summary>
        /// Shows the visual harvest effect on the given world position at the given bone
        /// </summary>
        public void ShowHarvestEffect(Vector3 position, string toolName, bool _toolIsUsed = false)
		{
            // The sound id is built from the template id, so each supplier type can have its own
            // effect sound.
            string soundId = "HarvestEffect_" + _dataProvider.Template.Id;

            var effect =
                new HarvestVisualEffect(_dataProvider.Owner.Spatial.CenterCell.ToWorldPos(), position, soundId, toolName, null, _toolIsUsed);

            effect.EffectBonePosition = position;

            _messageBus.Publish(new EffectMessage(this, effect));
        }

        public void ShowVisualEffect()
        {
            if (Owner != null)
            {
                // The particle effect is offset half a cell in x and negative z from the center
                // cell's world position.
                Vector3 pos = Owner.Spatial.CenterCell.ToWorldPos() + new Vector3(0.5f, 0f, -0.5f);
                string soundId = "SupllierEffect_" + _dataProvider.Template.Id;

                ParticleVisualEffect effect =
                    new ParticleVisualEffect(pos, Vector3.zero, soundId);

                _messageBus.Publish(new EffectMessage(this, effect));
            }
        }

        /// <summary>
        /// Execute haverst action
        /// </summary>
        public void Harvest(IInventorySlot slot = null)
		{
			// This runs first so the countdown is set up (or reset after switching suppliers)
			// before it is compared with zero.
			UpdateClicks(null);

            var soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
            soundManager.PlaySound(_dataProvider.Template.HarvestSound);

            // With power 1, the count reaches exactly 0 on the ClicksNeeded-th consecutive click
            // on this supplier.
            if (_clicksLeft == 0)
			{
                // Data without an Id uses the static-supplier command; persisted suppliers use the
                // regular command.
                if (_dataProvider.Data.Id == null) {
                    var command = new HarvestStaticMaterialSupplierCommand(_dataProvider, slot);
                    command.Execute();
                }
                else {
				    var command = new HarvestMaterialSupplierCommand(_dataProvider, slot);
                    command.Execute();
                }

                // Re-arming the countdown lets the next round of clicks start from ClicksNeeded
                // without passing through the first-click branch.
                _clicksLeft = _dataProvider.Template.ClicksNeeded;

                // The progress pin is hidden only when the harvest has emptied the supplier;
                // otherwise it stays up for the next round.
                if (IsEmpty && Owner != null) {
                    _dataProvider.Owner.GetModule<PinModule>().HidePin(_harvestProgressPin);
                }
            }
		}

		/// <summary>
		/// Reduce number of clicks left
		/// </summary>
		private void UpdateClicks(IInventorySlot slot = null)
		{
			// Power is 1 without a slot; every call in this class passes null.
			var power = slot != null ? slot.Item.ProductTemplate.GetExtensionData<IToolTemplate>().Power : 1;
		
			// The first click on this supplier, or the first after the player left the trigger,
			// starts a fresh countdown and takes over the shared static reference.
			if (LastClickedInstance != this) 
			{
				if (LastClickedInstance != null)
				{
					LastClickedInstance.ResetClicks();
				}
				LastClickedInstance = this;
				_clicksLeft = _dataProvider.Template.ClicksNeeded;

				// The progress pin is skipped when a single click already finishes the harvest.
				// For example, with ClicksNeeded 1 and power 1, 1 - 1 is 0, so no pin is shown and
				// Harvest fires at once.
				if (_clicksLeft - power > 0)
				{
					Owner.GetModule<PinModule>().ShowPin(_harvestProgressPin);
				}
			}
			_clicksLeft -= power;
		}

		/// <summary>
		/// Reset the clicks left for harvesting
		/// </summary>
		public void ResetClicks()
		{
			_clicksLeft = _dataProvider.Template.ClicksNeeded;
		}

		/// <summary>
		/// React on hover and click (by user)
		/// </summary>
		public bool EntityClicked(bool ownPark)
		{
            // Harvesting from a click is only possible in the player's own park on a supplier that
            // is neither empty nor in shadows.
            if(ownPark && !IsEmpty && !_dataProvider.InShadows)
            {
                IInventorySlot activeSlot = null;
                
                // Suppliers that need a tool only select the fitting slot here and return true;
                // this branch does not harvest.
                if (!_dataProvider.Template.ActivityTypes.Contains(ActivityType.NONE)) 
                {
                    activeSlot = _toolsManager.GetAndSelectSlotForActivityTypes(_dataProvider.Template.ActivityTypes);

                    if (activeSlot == null)
                    {
                        _toolsManager.VisualizeMissingTool(_dataProvider.Template.ActivityTypes, this.Owner);
                        return false;
                    }
                }
                else if (_energyModule.EnoughEnergy(_dataProvider.Template.EnergyNeeded))
                {
                    // Suppliers that need no tool harvest directly on click, with a ground
                    // animation and particle effect, when energy suffices. The method returns true
                    // even when energy is lacking.
                    _toolsManager.GetAndSelectSlotForActivityTypes(_dataProvider.Template.ActivityTypes);
                    var playerAgent = PlayerModule.Instance.Owner.GetModule<AgentModule>();
                    playerAgent.Controller.PlaySpecialAnimation("default_useGround", null);
                    Harvest();
                    this.ShowVisualEffect();
                }

                return true;
            }
            else if(_dataProvider.InShadows)
            {
                _messageBus.Publish(new ParkObjectInShadowUsed(this, _dataProvider));
                return false;
            }
            return false;
		}

        public void OnPlayerEnterTrigger()
        {
            if (!IsEmpty && !_dataProvider.InShadows)
            {
                Owner.GetModule<PinModule>().ShowPin(_harvestPin);
            }
        }

        public void OnPlayerExitTrigger()
		{
			// Leaving the area drops any partial progress. Clearing the static reference makes the
			// next click start a fresh countdown.
			ResetClicks();

			if (LastClickedInstance == this) 
			{
				LastClickedInstance = null;
			}

            Owner.GetModule<PinModule>().HidePin(_harvestPin);
            Owner.GetModule<PinModule>().HidePin(_harvestProgressPin);
		}

        public void CommitPinAction(PinConfig pinConfig)
        {
            // Both pins lead to the same move-and-click interaction, which ends in EntityClicked.
            if (pinConfig == _harvestPin || pinConfig == _harvestProgressPin)
            {
                Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
            }
        }
    }
}
