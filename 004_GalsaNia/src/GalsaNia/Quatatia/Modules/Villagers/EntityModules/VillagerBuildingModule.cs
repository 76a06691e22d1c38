/*
 * Links a villager to its building and offers that building's production button in the villager's
 * context menu. On each new entity manager, it finds the building whose building_id matches the
 * villager template's. Until a match is found, or when none exists, the upgrade stage reads 0,
 * IsProducing is false and no button is yielded. When the building's production module allows
 * producing, the button opens its production window; otherwise the button starts a talk dialogue
 * on the villager.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules {
    public class VillagerBuildingModule : IGameEntityModule, IGameEntityManagerListener, IContextMenuButtonProvider {
        private BuildingDataProvider _building;
        private IDialogueManager _dialogueManager;

        public VillagerBuildingModule(IDialogueManager dialogueManager) {
            _dialogueManager = dialogueManager;
        }

        public GameEntity Owner { get; set; }

        /// <summary>
        /// Returns 0 when no building is linked, so the shop's stage filter treats the building as
        /// not upgraded.
        /// </summary>
        public int GetCurrentUpgradeStage() {
            return _building != null ? _building.Data.UpgradeStage : 0;
        }

        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig() {
            // Buildings without a ProductionEntityModule give no button at all.
            if (_building != null && _building.Owner.HasModule<ProductionEntityModule>()) {
                ContextMenuButtonConfig config;
                if (_building.Owner.GetModule<ProductionEntityModule>().MayProduce) {
                    config = new ContextMenuButtonConfig();
                    config.Icon = "produktionsfenster";
                    config.ToolTip = Loca.Get("tooltip_open_production_window");
                    config.CloseOnClick = false;
                    config.ClickDelegate = OnProduceClicked;
                    yield return config;
                } else {
                    config = new ContextMenuButtonConfig();
                    config.Icon = "produktion_not_possible";
                    config.ToolTip = Loca.Get("tooltip_open_production_window_forbidden");
                    config.CloseOnClick = false;
                    config.ClickDelegate = OnProduceForbidden;
                    yield return config;
                }
            }
        }

        public bool IsProducing {
            get {
                return _building != null && _building.Owner.HasModule<ProductionEntityModule>() && _building.Owner.GetModule<ProductionEntityModule>().IsProducing;
            }
        }


        private void OnProduceClicked(ContextMenuButton button) {
            _building.Owner.GetModule<ProductionEntityModule>().ShowProductionWindow();
        }

        private void OnProduceForbidden(ContextMenuButton button) {
            _dialogueManager.StartDialogue(Owner, "production_impossible_currently_upgrading_text", DialogueType.Talk, false);

        }

        /// <summary>
        /// Called when the owner moves to another entity manager. The previous link is replaced,
        /// and it becomes null when no building in the new manager matches the template's
        /// building_id.
        /// </summary>
        public void OnNewEntityManager(IEntityManager oldValue) {
            var buildingId = Owner.GetModule<VillagerDataProvider>().Template.building_id;
            _building = Owner.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS).Select(e => e.GetModule<BuildingDataProvider>()).FirstOrDefault(e => e.Data.building_id == buildingId);
        }
    }
}
