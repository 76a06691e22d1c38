/*
 * Attaches production behaviour to one park entity. The constructor links the building's saved
 * production slots to their templates, adds a slot for each template that has none, and makes the
 * first slot the current one. Each simulation tick reads the current slot's completion time to
 * show or hide the finish pin, the matching bulletin, and the idle or default animation. Pin
 * commits, Collect and the context-menu buttons route to the production manager, to window
 * navigation or to a collect-building command. Owner must be set before any member that reads it,
 * including the lazily fetched pin module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Buildings;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.InfoBulletin;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Notifications;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Items.Production.Commands;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Items.Production {
    /// <summary>
    ///     Module which handles production systems of buildings/decorations.
    /// </summary>
    public class ProductionEntityModule : IDisposable, IGameEntityModule, IContextMenuProvider,
        IBulletinProvider, IPlayerTriggerHandler, IUpgradeBonusHandler, IContextMenuButtonProvider,
        IEntityClickedModule, ISimulationListener, IPinActionHandler {
        /// <summary>
        /// Built from the building data's slot list, so it also holds the slots the constructor
        /// adds to that list.
        /// </summary>
        private IEnumerable<IProductionSlot> _productionSlots;
        /// <summary>
        /// The current slot: the first slot after construction, and later whichever slot Collect
        /// last picked. IsProducing, the finish pin and the animation all read only this slot.
        /// </summary>
        private IProductionSlot _productionSlot;
        private IMessageBus _messageBus;
        private BuildingDataProvider _buildingData;
        private IProductionManager _productionManager;
        private IExtensionManager _extensionManager;
        private IInventoryManager _inventory;
        private IConstructionManager _constructions;
        /// <summary>
        /// Backing cache for _pinModule; it stays null until the first access.
        /// </summary>
        private PinModule _pm;

        /// <summary>
        /// Shown when the current slot's production has finished; committing it collects that
        /// production.
        /// </summary>
        protected readonly PinConfig PIN_FINISH = new PinConfig("finish_production", PinBaseType.Info, float.PositiveInfinity) {
                Depth = 2,
                IconName = "produktion_fertig"
        };

        /// <summary>
        /// Shown while the player is inside the trigger and the extension check passes; committing
        /// it makes the owner interact.
        /// </summary>
        protected readonly PinConfig PIN_PRODUCTION = new PinConfig("production_pin", PinBaseType.Info, float.PositiveInfinity) {
                Depth = 2,
                IconName = "produktionsfenster"
        };

        public ProductionEntityModule(IBatchManager executionBatchManager, IMessageBus messageBus, IProductionManager productionManager, BuildingDataProvider dataProvider, IExtensionManager extensionManager, IInventoryManager inventory,
                IConstructionManager constructions) {
            _productionManager = productionManager;
            _extensionManager = extensionManager;
            _inventory = inventory;
            _constructions = constructions;
            _messageBus = messageBus;
            _buildingData = dataProvider;
            // Saved slots get the template whose Id equals their ProductionSlotId, plus the owning
            // building id. First throws if a saved slot has no matching template.
            foreach (var productionSlot in _buildingData.Data.production_slots) {
                productionSlot.Template = _buildingData.Template.production_slots.First(e => e.Id == productionSlot.ProductionSlotId);
                productionSlot.BuildingInstanceId = _buildingData.Id;
            }
            // Any template that has no saved slot yet gets a new slot, so every template is
            // represented in the list at least once.
            foreach (var template in _buildingData.Template.production_slots) {
                if (!_buildingData.Data.production_slots.Any(e => e.ProductionSlotId == template.Id))
                    _buildingData.Data.production_slots.Add(new VOProductionSlot(template, _buildingData.Id));
            }
            _productionSlots = _buildingData.Data.production_slots != null ? _buildingData.Data.production_slots.Cast<IProductionSlot>() :  new List<IProductionSlot>();
            // Null when the building has no slots. Every check below tests for null before using
            // it.
            _productionSlot = _productionSlots.FirstOrDefault();
        }

        public GameEntity Owner { get; set; }

        /// <summary>
        /// Pins for this module are placed on the owner's cell.
        /// </summary>
        public Cell GetPinCell() {
            return Owner.Spatial.Cell;
        }

        public IProductionSlot ProductionSlot { get { return _productionSlot; } }

        /// <summary>
        /// Fetched from Owner on first use, so showing or hiding any pin before Owner is set fails.
        /// </summary>
        private PinModule _pinModule {
            get {
                if (_pm == null) {
                    _pm = Owner.GetModule<PinModule>();
                }
                return _pm;
            }
        }

        /// <summary>
        /// True only while the current slot has a completion time with seconds remaining. A
        /// finished slot, a slot with no completion time, or no slot counts as not producing,
        /// whatever the other slots hold.
        /// </summary>
        public bool IsProducing {
            get { return _productionSlot != null && _productionSlot.CompletionTime != null && _productionSlot.CompletionTime.GetRemainingSeconds() > 0; }
        }

        public void CommitPinAction(PinConfig pinConfig) {
            // The finish pin is matched by PinType and the production pin by reference.
            if (pinConfig.PinType == PIN_FINISH.PinType) {
                // Collects from the current slot when it has finished, otherwise from the first
                // finished slot in list order.
                var finishedSlot = _productionSlot != null && _productionSlot.CompletionTime != null && _productionSlot.CompletionTime.GetRemainingSeconds() <= 0
                        ? _productionSlot
                        : _productionSlots.FirstOrDefault(e => e.CompletionTime != null && e.CompletionTime.GetRemainingSeconds() <= 0);
                // The sound and the pin hiding happen before the slot check, so they also run when
                // no slot has finished. In that case nothing is collected.
                Owner.GetModule<SoundModule>().PlaySound("haemmern_sound");
                _pinModule.HidePin(PIN_FINISH);

                if (finishedSlot != null)
                    _productionManager.CollectProduction(finishedSlot, Owner, true);
            } else if (pinConfig == PIN_PRODUCTION) {
                Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
            }
        }

        /// <summary>
        /// Acts only when a slot with this id exists and has finished. That slot then becomes the
        /// current one, so the first check in CommitPinAction picks it. An unknown id or a running
        /// slot changes nothing.
        /// </summary>
        public void Collect(string slotId) {
            var finishedSlot = _productionSlots.FirstOrDefault(s => s.Id == slotId);
            if (finishedSlot != null && finishedSlot.CompletionTime != null && finishedSlot.CompletionTime.GetRemainingSeconds() <= 0) {
                _productionSlot = finishedSlot;
                CommitPinAction(PIN_FINISH);
            }
        }

        /// <summary>
        /// Nothing happens per state advance; the per-tick pin and animation work is in
        /// UpdateSimulation.
        /// </summary>
        public void AdvanceSimulation(ParkState state) {}

        /// <summary>
        /// The bulletin type follows the building type. Other building types only lose the finish
        /// pin.
        /// </summary>
        private void HidePins() {
            _pinModule.HidePin(PIN_FINISH);
            if (_buildingData != null && _buildingData.BuildingType == BuildingType.PRODUCTION) {
                _messageBus.Publish(new HideBulletinMessage(this, BulletinType.MachineProductionReady, this));
            } else if (_buildingData != null && _buildingData.BuildingType == BuildingType.NPC) {
                _messageBus.Publish(new HideBulletinMessage(this, BulletinType.VillagerProductionReady, this));
            }
        }

        
        /// <summary>
        /// Skipped entirely while the owner is still being built. Example: with 0 seconds
        /// remaining, the finish pin and the ready bulletin show and the animation goes to default.
        /// With 30 seconds remaining, both are hidden and the animation goes to idle.
        /// </summary>
        public void UpdateSimulation() {
            if (Owner.CurrentState == GameEntityState.Building)
                return;

            if (_productionSlot != null && _productionSlot.CompletionTime != null && _productionSlot.CompletionTime.GetRemainingSeconds() <= 0) {
                _pinModule.ShowPin(PIN_FINISH);

                if (_buildingData != null && _buildingData.BuildingType == BuildingType.PRODUCTION)
                    _messageBus.Publish(new ShowBulletinMessage(this, BulletinType.MachineProductionReady, this));
                else if (_buildingData != null && _buildingData.BuildingType == BuildingType.NPC)
                    _messageBus.Publish(new ShowBulletinMessage(this, BulletinType.VillagerProductionReady, this));
            }
            else {
                HidePins();
            }

            // Idle while producing, default otherwise, including when there is no current slot.
            if (Owner.HasModule<AnimationModule>()) {
                if (_productionSlot != null && _productionSlot.CompletionTime != null && _productionSlot.CompletionTime.GetRemainingSeconds() > 0)
                    Owner.GetModule<AnimationModule>().SetVisualState("idle");
                else Owner.GetModule<AnimationModule>().SetVisualState("default");
            }

        }

        /// <summary>
        /// True when the owner has no upgrade module. Otherwise it is true only when the stage is
        /// above 0 and no upgrade is in progress, so stage 0 always blocks production.
        /// </summary>
        public bool MayProduce {
            get {
                var upgrade = Owner.GetModule<UpgradeModule>();
                return upgrade == null || (upgrade.CurrentStage > 0 && upgrade.GetCurrentUpgrade() == null);
            }
        }

        /// <summary>
        /// False only for production buildings that are not in shadows; true for every other case.
        /// </summary>
        public bool AvoidContextMenuWhenHandled {
            get {
                if (!_buildingData.InShadows && _buildingData.BuildingType == BuildingType.PRODUCTION)
                    return false;

                return true;
            }
        }

        public Type ContextMenu {
            get { return typeof(ProductionBuildingContextMenu); }
        }

        /// <summary>
        /// Null when the owner has no renderer; otherwise the renderer's prefab instance, read
        /// through MeshRenderModule.
        /// </summary>
        public UnityEngine.GameObject BulletinTarget {
            get {
                return Owner.Renderer != null ? (Owner.Renderer as MeshRenderModule).PrefabInstance : null;
            }
        }

        /// <summary>
        /// Navigates to the production window for this building's data, with the balance shown.
        /// </summary>
        public void ShowProductionWindow() {
            _messageBus.Publish(new Navigate(this,
                    typeof(ProductionWindow),
                    NavigateAction.Show, WindowMode.ShowBalance,
                    new ProductionWindowAction(_buildingData), true, true, false));
        }

        /// <summary>
        /// True only in the player's own park, and only when there is no upgrade module or no
        /// upgrade is running. Clicks in other parks always return false.
        /// </summary>
        public bool EntityClicked(bool ownPark) {
            if (ownPark) {
                if (!Owner.HasModule<UpgradeModule>() || Owner.GetModule<UpgradeModule>().GetCurrentUpgrade() == null) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// PRODUCTION_SLOT unlocks up to Amount locked Upgrade-type slots in list order. With
        /// Amount 2 and three such slots, the first two unlock. PRODUCTION_CAP adds Amount to
        /// MaxProduction.
        /// </summary>
        public void ApplyBonus(VOUpgradeBonusTemplate bonus) {
            if (bonus.Type == UpgradeType.PRODUCTION_SLOT) {
                int count = (int)bonus.Amount;
                foreach (var slot in _buildingData.Data.production_slots) {
                    if (slot.Locked && slot.Template.Type == ProductionSlotType.Upgrade) {
                        slot.Locked = false;
                        count--;
                    }

                    // Checked after each slot, so the loop stops as soon as the requested number
                    // has been unlocked.
                    if (count == 0)
                        break;
                }
            } else if (bonus.Type == UpgradeType.PRODUCTION_CAP) {
                _buildingData.Data.MaxProduction += (int)bonus.Amount;
            }
        }

        /// <summary>
        /// The production pin shows only when the extension manager reports a user extension for
        /// the building's extension ids.
        /// </summary>
        public void OnPlayerEnterTrigger() {
            if (_extensionManager.HasUserExtension(_buildingData.Data.extension_ids))
                _pinModule.ShowPin(PIN_PRODUCTION);
        }

        public void OnPlayerExitTrigger() {
            _pinModule.HidePin(PIN_PRODUCTION);
        }

        /// <summary>
        /// When AvoidContextMenuWhenHandled is true, the sequence is a single null entry. Otherwise
        /// it holds two buttons: one opens the production window and one collects the building.
        /// </summary>
        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig() {
            if (AvoidContextMenuWhenHandled)
                yield return null;
            else {
                yield return new ContextMenuButtonConfig {
                        Icon = "produktionsfenster",
                        CloseOnClick = true,
                        ClickDelegate = OnShowProductionWindow,
                        ToolTip = Loca.Get("choose_production")
                };
                yield return new ContextMenuButtonConfig {
                        Icon = "einsammeln",
                        CloseOnClick = true,
                        ClickDelegate = OnRemoveBuilding,
                        ToolTip = Loca.Get("collect_decoration")
                };
            }
        }

        private void OnShowProductionWindow(ContextMenuButton button) {
            ShowProductionWindow();
        }

        /// <summary>
        /// Looks up the construction plan for the building template and asks the inventory for room
        /// for one plan product. The collect command runs only when at least one fitting slot comes
        /// back; otherwise an inventory-full text popup is published.
        /// </summary>
        private void OnRemoveBuilding(ContextMenuButton button) {
            var plan = _constructions.GetPlanForObject(_buildingData.Template.Id);

            var udpates = _inventory.GetFittingSlots(plan.ProductTemplate, 1);
            if (udpates.Count() >= 1) {
                var command = new CollectProductionBuildingCommand(_buildingData, udpates);
                command.Execute();
            }
            else {
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowTextMessage(this, Loca.Get("popup_inventory_full_text"), Loca.Get("popup_inventory_full_title"), "fehlt"));
            }
        }

        /// <summary>
        /// Hides both bulletin types whatever the building type; the pins are left as they are.
        /// </summary>
        public void Dispose() {
            _messageBus.Publish(new HideBulletinMessage(this, BulletinType.VillagerProductionReady, this));
            _messageBus.Publish(new HideBulletinMessage(this, BulletinType.MachineProductionReady, this));
        }
    }
}
