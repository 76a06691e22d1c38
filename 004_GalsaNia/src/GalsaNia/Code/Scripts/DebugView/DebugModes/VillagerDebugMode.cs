/*
 * Lists the ids of villager templates that have a house position and that no villager entity in
 * the main instance carries yet, and lets the user unlock them one at a time or all at once.
 * Button clicks, made while items are drawn, only queue ids in _toUnlock. PrintScrollViewContent
 * drains that queue after the base content is drawn, running one unlock debug command per id and
 * dropping it from the shown list, so the list is not changed while its entries are being drawn.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Maintenance.Debug;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes {
    public class VillagerDebugMode : AbstractListDebugMode<string> {
        /// <summary>
        /// Ids queued by clicks this frame; cleared once they have been unlocked.
        /// </summary>
        private List<string> _toUnlock = new List<string>();
        private EnsuredService<IFactoryManager> _factories = new EnsuredService<IFactoryManager>();
        private EnsuredService<IInstanceManager> _instanceManager = new EnsuredService<IInstanceManager>();

        public override DebugViewCategory Category {
            get { return DebugViewCategory.QuickPlay; }
        }

        public override string Name {
            get { return "Villagers"; }
        }

        public override string Description {
            get { return "Allows you to easily unlock Villagers"; }
        }

        protected override void Draw(string t) {
            if (GUILayout.Button("Unlock:" + t, DebugView.BUTTON_STYLE)) {
                _toUnlock.Add(t);
            }
        }

        /// <summary>
        /// string.Contains is ordinal and case-sensitive, so "Bob" does not match the filter "bob".
        /// </summary>
        protected override bool Filter(string filterObj) {
            return filterObj.Contains(_filter);
        }

        /// <summary>
        /// Rebuilds the list from scratch: each template is checked against every villager entity,
        /// so the cost grows with templates times villagers. If the factory service is not
        /// available, the list ends up empty.
        /// </summary>
        protected override void UpdateList() {
            var villagers = new List<string>();
            if (_factories.Ensured) {
                var vOVillagerTemplates = _factories.Service.GetFactory<VillagerFactory>();
                var gameEntities = _instanceManager.Service.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
                foreach (var vOVillagerTemplate in vOVillagerTemplates.Templates.GetTemplates()) {
                    // Templates without a house position are never offered.
                    if (vOVillagerTemplate.house_position == null) {
                        continue;
                    }
                    bool present = false;
                    foreach (var gameEntity in gameEntities) {
                        // Villager entities without the data provider module cannot be matched, so
                        // they are skipped.
                        if (!gameEntity.HasModule<Quatatia.Modules.Villagers.EntityModules.VillagerDataProvider>()) continue;
                        if (gameEntity.GetModule<Quatatia.Modules.Villagers.EntityModules.VillagerDataProvider>().Data.villager_id == (string)vOVillagerTemplate.Id) {
                            present = true;
                            break;
                        }
                    }
                    if (!present) {
                        villagers.Add((string)vOVillagerTemplate.Id);
                    }
                }
            }
            // The whole list is replaced, not merged, so earlier removals and stale ids disappear.
            _myList = villagers;
        }

        public override void PrintStaticContent() {
            base.PrintStaticContent();
            if (GUILayout.Button("Unlock All", DebugView.BUTTON_STYLE)) {
                foreach (var id in _myList) {
                    _toUnlock.Add(id);
                }
            }
        }

        public override void PrintScrollViewContent() {
            base.PrintScrollViewContent();
            // If the same id is queued twice, for example by its own button and by Unlock All in
            // one frame, the command runs twice and the second Remove finds nothing.
            if (_toUnlock != null && _toUnlock.Count > 0) {
                foreach (var id in _toUnlock) {
                    // Each unlock runs immediately, and its id is removed from _myList, which
                    // UpdateList always sets to a List<string>.
                    var command = new DebugCommand(new UnlockVillagerVariation(id));
                    command.Execute();
                    (_myList as List<string>).Remove(id);
                }
                // Clearing the queue ensures each queued id is unlocked only once.
                _toUnlock.Clear();
            }
        }
    }
}
