/*
 * Gives a building entity its warehouse behaviour. A click in the player's own park, or the
 * context-menu button, locks player movement and shows the warehouse window. Entering the
 * building's trigger shows a pin when the extension manager reports the building's extensions for
 * the user, and committing that pin asks the entity to move-and-click. Warehouse-space upgrade
 * bonuses are applied by adding inventory slots.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Triggers;

namespace GalsaNia.Quatatia.Modules.Items.Products.EntityModules
{
    public class WarehouseProviderModule : IGameEntityModule, IPlayerTriggerHandler, IUpgradeBonusHandler, IContextMenuButtonProvider, IEntityClickedModule, IPinActionHandler
    {
        private IMessageBus _bus;
        private PinModule _pinModule;
        private BuildingDataProvider _dataProvider;
        private IExtensionManager _extensionManager;
        private IInventoryManager _inventory;

        /// <summary>
        /// One pin config per module instance; its icon name is rewritten each time the player
        /// enters the trigger, and CommitPinAction matches it by reference.
        /// </summary>
        protected readonly PinConfig WAREHOUSE_PIN = new PinConfig("warehouse_pin", PinBaseType.Info, float.PositiveInfinity);

        public WarehouseProviderModule(IMessageBus messageBus, PinModule pinModule, BuildingDataProvider dataProvider, IInventoryManager inventory)
        {
            _bus = messageBus;
            _pinModule = pinModule;
            _dataProvider = dataProvider;
            _inventory = inventory;
            _extensionManager = ServiceLocator.Instance.GetService<IExtensionManager>();
        }

        public GameEntity Owner { get; set; }

        public bool EntityClicked(bool ownPark)
        {
            // Returns true only when the window was opened, which marks the click as handled.
            return OpenWarehouseWindow(ownPark);
        }

        private bool OpenWarehouseWindow(bool ownPark)
        {
            if (ownPark)
            {
                // The window opens only when the entity has no upgrade module or no upgrade in
                // progress; otherwise the click is left unhandled.
                if (!Owner.HasModule<UpgradeModule>() || Owner.GetModule<UpgradeModule>().GetCurrentUpgrade() == null)
                {
                    OpenWarehouse();
                    return true;

                }
            }
            return false;
        }

        private void OpenWarehouse()
        {
            // Movement is locked before the window is shown.
            _bus.Publish(new SetMovementLockMessage(this, MovementLockType.Warehouse));
            _bus.Publish(new Navigate(this, typeof(WarehouseWindow), NavigateAction.Show, WindowMode.ShowOverlay | WindowMode.ShowInventory));
        }

        private string GetPinIconName()
        {
            // Built from the player's gender in lower case, so the icon follows the current
            // player.
            return "icon_maincharakter-" + PlayerModule.Instance.PlayerData.Gender.ToString().ToLower() + "_house";
        }

        public void OnPlayerEnterTrigger()
        {
            // No pin unless the extension manager reports the building's extension ids for this
            // user.
            if (!_extensionManager.HasUserExtension(_dataProvider.Data.extension_ids))
            {
                return;
            }
            WAREHOUSE_PIN.IconName = GetPinIconName();
            _pinModule.ShowPin(WAREHOUSE_PIN);
        }

        public void OnPlayerExitTrigger()
        {
            // Hiding runs unconditionally, even when no pin was shown.
            _pinModule.HidePin(WAREHOUSE_PIN);
        }

        public void CommitPinAction(PinConfig pinConfig)
        {
            // Reference comparison against this module's own pin config.
            if (pinConfig == WAREHOUSE_PIN)
            {                
                Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
            }
        }

        #region IUpgradeBonus
        public void ApplyBonus(VOUpgradeBonusTemplate bonus)
        {
            if (bonus.Type == UpgradeType.WAREHOUSE_SPACE)
            {
                // The amount is cast to int, so any fraction is dropped before slots are added.
                int amount = (int)bonus.Amount;
                _inventory.IncreaseInventory(amount, MoveItemCommand.SlotType.Warehouse);
            }
        }
        #endregion

        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
        {

            // Unlike a click, this button opens the warehouse without the own-park or upgrade
            // checks.
            yield return new ContextMenuButtonConfig
            {
                Icon = GetPinIconName(),                
                ToolTip = Loca.Get("tooltip_warehouse"),
                CloseOnClick = true,
                ClickDelegate = delegate(ContextMenuButton usedButton)
                {
                    OpenWarehouse();
                },
            };
        }
    }
}
