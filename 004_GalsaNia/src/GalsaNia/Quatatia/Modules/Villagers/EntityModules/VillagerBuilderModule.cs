/*
 * Adds a build button to a villager's context menu and moves the villager through the start and
 * end of an upgrade. The button is offered only while no upgrade is assigned and the villager
 * belongs to the main instance's entity manager. Clicking it publishes a Navigate message that
 * shows the upgrade window, with an action that carries this module. UpgradeStarted closes that
 * window and the menu, releases the context-menu movement lock and plays a dialogue.
 * UpgradeFinished recentres the villager on the builder cell, releases the building lock and
 * queues a walk there. AssignedUpgrade is stored in the data provider's villager data, not in this
 * module.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Modules.Upgrades.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules {
    public class VillagerBuilderModule : VillagerProfessionModule {
        private IMessageBus _bus;
        private IDialogueManager _dialogueManager;
        private ITerrain _terrain;
        private IInstanceManager _instanceManager;

        public VillagerBuilderModule(VillagerDataProvider dataProvider, IMessageBus bus, GameEntity owner, ITerrain terrain, IInstanceManager instanceManager) : base(dataProvider, VillagerProfession.Builder) {
            _dataProvider = dataProvider;
            _bus = bus;
            _terrain = terrain;
            _instanceManager = instanceManager;
            // The dialogue manager comes from the service locator rather than from the
            // constructor, so the locator must already hold one when this module is built.
            _dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
        }

        public MongoId Id {
            get { return _dataProvider.Data.Id; }
        }

        /// <summary>
        /// Null means no upgrade is assigned; both the button check and UpgradeStartPossible treat
        /// only null as free to start one.
        /// </summary>
        public string AssignedUpgrade {
            get { return _dataProvider.Data.AssignedUpgrade; }
            set { _dataProvider.Data.AssignedUpgrade = value; }
        }

        /// <summary>
        /// Is called when an upgrade with this builder starts. Closes the upgrade window
        /// and the context menu and starts the builder's upgrade dialogue.
        /// </summary>
        public void UpgradeStarted() {
            _bus.Publish(new Navigate(this, typeof(UpgradeWindow), NavigateAction.Close, WindowMode.ShowOverlay));
            _bus.Publish(new HideContextMenuMessage(this));
            _bus.Publish(new UnSetMovementLockMessage(this, MovementLockType.ContextMenu));
            var dialogue = _dialogueManager.GetDialogueById("char_builder_upgrade_start_dialogue");
            // When no dialogue exists under that id, the windows are still closed and the lock is
            // still released; only the dialogue is skipped.
            if (dialogue != null) {
                _dialogueManager.StartDialogue(Owner, Owner.GetModule<VillagerDataProvider>(), dialogue.text, true);
            }
        }

        /// <summary>
        /// Runs in a fixed order: cancel the agent's current job, move the villager behaviour's
        /// centre to the builder cell, lift the Building lock, then queue a walk to that cell that
        /// ends in the idle animation facing builderRotation.
        /// </summary>
        public void UpgradeFinished(Cell builderPosition, Vector3 builderRotation) {
            // Replaces the passed cell with the one Cell.GetCell returns for the same X, Y and Z,
            // so the rest of the method works on that lookup's instance rather than the caller's.
            builderPosition = Cell.GetCell(builderPosition.X, builderPosition.Y, builderPosition.Z);
            Owner.GetModule<AgentModule>().CancelCurrentJob();
            Owner.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().ChangeCenter(builderPosition);
            Owner.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().Unlock(MovementLockType.Building);
            Owner.GetModule<AgentModule>().AddBehaviourJob(new MoveToAndPlayAnimationJob(_terrain.GetNavigationNode(builderPosition), builderRotation, MoveSpeed.Walk, "motion_idle"), false);
        }

        /// <summary>
        /// Yields at most one button. In any instance other than the main one, or while an upgrade
        /// is assigned, the villager shows no build button.
        /// </summary>
        protected override IEnumerable<ContextMenuButtonConfig> GetContextMenuButtons() {
            if (AssignedUpgrade == null && Owner.EntityManager == _instanceManager.Main.EntityManager) {
                ContextMenuButtonConfig config = new ContextMenuButtonConfig();
                config.Icon = "produktionsfenster";
                config.ToolTip = Loca.Get("tooltip_build");
                config.CloseOnClick = false;
                config.ClickDelegate = OnBuilderClicked;
                config.Priority = -1;
                // Animated is computed once, when the config is built, by running the building
                // scan in UpgradeStartPossible.
                config.Animated = UpgradeStartPossible;
                yield return config;
            }
        }

        /// <summary>
        /// True only when no upgrade is assigned and at least one main-instance building, with an
        /// extension the user has, offers a next upgrade that the balance can pay once.
        /// </summary>
        private bool UpgradeStartPossible {
            get {
                if (AssignedUpgrade != null) {
                    return false;
                }
                // Only animate when there is an upgrade im with sufficient balance
                List<VOUpgradeTemplate> nextUpgradesForAllEntities = new List<VOUpgradeTemplate>();
                var extensionManager = ServiceLocator.Instance.GetService<IExtensionManager>();
                // Reads the main instance's buildings through the service locator, whichever
                // instance this villager is in.
                var buildings = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS);
                foreach (var building in buildings) {
                    if (!extensionManager.HasUserExtension(building.GetModule<BuildingDataProvider>().Data.extension_ids)) {
                        continue;
                    }
                    var upgradeModule = building.GetModule<UpgradeModule>();
                    if (upgradeModule != null) {
                        // A null next upgrade is still added; SufficientBalanceForUpgrade returns
                        // false for it, so it never counts.
                        nextUpgradesForAllEntities.Add(upgradeModule.GetNextPossibleUpgrade());
                    }
                }
                // FirstOrDefault stops at the first affordable upgrade. When there are no
                // buildings, the list is empty and the result is false.
                var sufficientUpgrade = nextUpgradesForAllEntities.FirstOrDefault((each) => SufficientBalanceForUpgrade(each));
                return sufficientUpgrade != null;
            }
        }

        private bool SufficientBalanceForUpgrade(VOUpgradeTemplate upgrade) {
            if (upgrade == null) {
                return false;
            }
            // Checks the price for a quantity of 1u; any PaymentFailure other than None counts as
            // insufficient.
            PaymentFailure result = ServiceLocator.Instance.GetService<IBalanceProvider>().HasSufficientBalance(upgrade.Price, 1u);
            return result == PaymentFailure.None;
        }

        private void OnBuilderClicked(ContextMenuButton button) {
            var action = new UpgradeWindowAction(this);
            // HideContextMenu is false, so the navigation leaves the context menu in place;
            // UpgradeStarted later closes both the menu and the window.
            _bus.Publish(new Navigate(this, typeof(UpgradeWindow), NavigateAction.Show, WindowMode.ShowOverlay, action) { HideContextMenu = false });
        }
    }
}
