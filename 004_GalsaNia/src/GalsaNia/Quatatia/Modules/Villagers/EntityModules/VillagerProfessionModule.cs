/*
 * Base for villager profession modules. It acts as a context menu button provider that yields its
 * subclass's buttons only after the villager's data lists that profession as unlocked. Subclasses
 * supply buttons through GetContextMenuButtons and read the villager data through _dataProvider.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Park;
using System.Collections.Generic;
using System.Linq;
using System;
using GalsaNia.Quatatia.Park.EntityModules;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules {

    public abstract class VillagerProfessionModule : IGameEntityModule, IContextMenuButtonProvider {
        protected VillagerDataProvider _dataProvider;
        private VillagerProfession _profession;

        public VillagerProfessionModule(VillagerDataProvider dataProvider, VillagerProfession profession) {
            _dataProvider = dataProvider;
            _profession = profession;
        }

        public GameEntity Owner { get; set; }

        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig() {
            // Checked on every request, so a profession just added by AddProfessionBehaviour shows
            // its buttons the next time the menu asks.
            if (_dataProvider.Data.UnlockedProfessions.Contains(_profession)) {
                var buttons = GetContextMenuButtons();
                foreach (var button in buttons) {
                    yield return button;
                }
            }
        }

        protected abstract IEnumerable<ContextMenuButtonConfig> GetContextMenuButtons();
    }
}
