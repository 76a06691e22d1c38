/*
 * Gnome profession module that reads and writes the villager's id and assigned upgrade in the data
 * provider's villager data, the same storage the builder module uses for these values.
 * GnomeBehaviour is built from it when the Gnome profession is added. It keeps the message bus,
 * terrain and instance manager passed in, and takes a dialogue manager from the service locator.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.User.Level;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules {
    public class VillagerGnomeModule : VillagerProfessionModule {
        private IMessageBus _bus;
        private IDialogueManager _dialogueManager;
        private ITerrain _terrain;
        private IInstanceManager _instanceManager;

        public VillagerGnomeModule(VillagerDataProvider dataProvider, IMessageBus bus, GameEntity owner, ITerrain terrain, IInstanceManager instanceManager) : base(dataProvider, VillagerProfession.Gnome) {
            _dataProvider = dataProvider;
            _bus = bus;
            _terrain = terrain;
            _instanceManager = instanceManager;
            // The service locator must already hold a dialogue manager when this module is built.
            _dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
        }

        public MongoId Id {
            get { return _dataProvider.Data.Id; }
        }

        public string AssignedUpgrade {
            get { return _dataProvider.Data.AssignedUpgrade; }
            set { _dataProvider.Data.AssignedUpgrade = value; }
        }

        /// <summary>
        /// Always an empty list, so the base class yields no buttons for the gnome, even once the
        /// profession is unlocked.
        /// </summary>
        protected override IEnumerable<ContextMenuButtonConfig> GetContextMenuButtons() {
            return new List<ContextMenuButtonConfig>();
        }
    }
}
