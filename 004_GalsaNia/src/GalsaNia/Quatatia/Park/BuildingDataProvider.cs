/*
 * Data provider module for a building entity that gates interaction on extensions. In the player's
 * own park, a click on a building whose extension the user lacks opens a locked popup, and the
 * same check drives the "locked" visual state. It also stores the upgrade stage, applies upgrade
 * bonuses to the owner's bonus-handler modules, and reports whether the owner's cell is still
 * locked. A static counter tracks instances.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Buildings;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Park
{
    public class BuildingDataProvider : ParkObjectDataProvider<VOBuildingTemplate, VOBuilding>, IVisualStateProvider, IUpgradable, IEntityClickedModule,
        ISimulationListener, IPinActionHandler
    {
        /// <summary>
        /// Raised in the constructor and lowered in the finalizer, so it counts providers
        /// constructed and not yet finalized by the garbage collector.
        /// </summary>
        public static int InstanceCount = 0;

        private IMessageBus _bus;
        private IExtensionManager _extensionManager;
        
        public BuildingDataProvider(GameEntity owner, VOBuildingTemplate template, VOBuilding building, IBatchManager executionBatchManager, IMessageBus bus, IExtensionManager extensionManager)
            : base(owner, template, building, GameEntityTypeStone.BUILDINGS, executionBatchManager)
        {
            // Command names for removal, update and creation, stored in base-class fields.
            removalAction = "removeBuilding";
            updateAction = "updateBuilding";
            createAction = "createBuilding";

            InstanceCount++;
            _bus = bus;
            _extensionManager = extensionManager;
        }

        ~BuildingDataProvider()
        {
            InstanceCount--;
        }

        public void UpdateSimulation() {}
        public void AdvanceSimulation(ParkState state) {}
        public void CommitPinAction(PinConfig pinConfig) { }

        public BuildingType BuildingType { get { return template.building_type; } }

        public bool EntityClicked(bool ownPark)
        {
            // Outside the own park the extension check is skipped and false is returned; true is
            // returned only after the locked popup is published.
            if (ownPark && !_extensionManager.HasUserExtension(Data.extension_ids))
            {
                _bus.Publish<ShowPopupMessage>(new ShowTextMessage(this, Loca.Get("popup_building_locked_content"), Loca.Get("popup_building_locked_title"), "icon_lock"));
                return true;
            }

            return false;
        }

        public bool HasVisualState(string state)
        {
            // Only "locked" is recognised; any other state name gives false.
            if (state == "locked")
            {
                return !_extensionManager.HasUserExtension(Data.extension_ids);
            }

            return false;
        }

        public override void CreateFromInventory(IInventorySlot inventorySlot)
        {
            var command = new CreateBuildingFromInventoryCommand(inventorySlot, this);
            command.Execute();
        }

        public bool InShadows
        {
            get { return !_extensionManager.IsPositionUnlocked(Owner.Spatial.Cell.X, Owner.Spatial.Cell.Y); }
        }

        public int UpgradeStage
        {
            get
            {
                return Data.UpgradeStage;
            }
        }

        public void ApplyBoni(VOUpgrade upgrade)
        {
            // The stage is stored before any bonus runs. For each bonus every handler is called in
            // turn, so two bonuses and three handlers give six ApplyBonus calls, grouped bonus by
            // bonus.
            Data.UpgradeStage = upgrade.Template.Stage;
            var boniHandlers = Owner.GetModules<IUpgradeBonusHandler>();
            foreach (VOUpgradeBonusTemplate boni in upgrade.Template.UpgradeBoni)
            {
                foreach (var boniHandler in boniHandlers)
                {
                    boniHandler.ApplyBonus(boni);
                }
            }
        }
    }
}
