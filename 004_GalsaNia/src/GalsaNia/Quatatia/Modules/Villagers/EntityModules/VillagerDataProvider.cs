/*
 * Holds a villager's template and saved data, and links them to dialogues, sounds, pins, the
 * context menu and the agent. Enabled writes through to the data. Once OnRendererInit has marked
 * the renderer ready, it also shows or hides the prefab, allows or blocks pins and resets the
 * agent controller; before that, the value is only stored and is applied by OnRendererInit.
 * AddProfessionBehaviour records newly unlocked professions and gives the agent the matching
 * behaviour. Opening and closing the context menu play sounds keyed by template id, and dialogue
 * start and end switch the animation state.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Modules.Villagers.Behaviours;
using GalsaNia.Quatatia.Modules.Villagers.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules {
    public class VillagerDataProvider : IDisposable, IGameEntityModule, 
        ITemplateNameProviderModule, IContextMenuProvider,
        IContextMenuVisibilityHandler, IDialogueProvider, IDeactivable, IRenderListenerModule,
        IPinActionHandler {

        private IDialogueManager _dialogueManager;
        private ISoundManager _soundManager;
        private IExtensionManager _extensionManager;

        public VillagerDataProvider(
            GameEntity owner,
            VOVillagerTemplate template, 
            VOVillager data, 
            IDialogueManager dialogueManager,
            ISoundManager soundManager,
            IExtensionManager extensionManager
        ) {
            Owner = owner;
            Template = template;
            Data = data;
            RendererInitialized = false;
            _dialogueManager = dialogueManager;
            _soundManager = soundManager;
            ActiveDialogueTemplates = new List<IDialogueTemplate>();
            // Resolves each saved active dialogue to a template by its id, in order, and adds the
            // result as is, so at construction ActiveDialogueTemplates matches
            // Data.ActiveDialogues index for index.
            foreach (IDialogue entry in Data.ActiveDialogues) {
                ActiveDialogueTemplates.Add(_dialogueManager.GetDialogueById((string)entry.Id));
            }
            _extensionManager = extensionManager;
        }

        public GameEntity Owner { get; set; }

        public VOVillagerTemplate Template { get; set; }

        public VOVillager Data { get; set; }

        /// <summary>
        /// Set only by OnRendererInit; until then CheckIfEnabled returns at once.
        /// </summary>
        public bool RendererInitialized { get; private set; }

        public List<IDialogueTemplate> ActiveDialogueTemplates { get; set; }

        /// <summary>
        /// The getter builds a new list on every call, so adding to that list does not change the
        /// data; assign the property to store changes. Cast requires every assigned entry to be a
        /// VODialogue and throws otherwise.
        /// </summary>
        public List<IDialogue> ActiveDialogues {
            get { return Data.ActiveDialogues.Cast<IDialogue>().ToList(); }
            set { Data.ActiveDialogues = value.Cast<VODialogue>().ToList(); }
        }

        /// <summary>
        /// Interactions for this module are only allowed if enabled is true.
        /// Enabling/disabling also affects visibility.
        /// </summary>
        public bool Enabled {
            get { return Data.Enabled; }
            set {
                Data.Enabled = value;
                CheckIfEnabled();
            }
        }

        private void CheckIfEnabled() {            
            if (!RendererInitialized) {
                return;
            }
            Owner.GetModule<PinModule>().PinsAllowed = Data.Enabled;
            (Owner.Renderer as MeshRenderModule).PrefabInstance.SetActive(Data.Enabled);
            // On disable, any pins still shown are hidden. On enable, the agent controller is
            // reset, which is skipped when the owner has no AgentModule.
            if (!Data.Enabled) {
                Owner.GetModule<PinModule>().HideAllPins();
            } else if (Owner.GetModule<AgentModule>() != null) {
                Owner.GetModule<AgentModule>().Controller.Reset();
            }
        }

        public void Dispose() {
            _dialogueManager.DeregisterDialogProvider(this);
        }

        /// <summary>
        /// True while the agent is moving and its current job is not an IPausableBehaviourJob;
        /// reads the owner's AgentModule without a null check.
        /// </summary>
        public bool AvoidContextMenuWhenHandled {
            get { return Owner.GetModule<AgentModule>().Controller.Moving && !Owner.GetModule<AgentModule>().CurrentJobIsOfType(typeof(IPausableBehaviourJob)); }
        }

        /// <summary>
        /// When UnlockedProfessions is null, nothing happens. With initialize false, an already
        /// unlocked profession is ignored and a new one is added to the list. With initialize true,
        /// the behaviour is added even for an unlocked profession and the list is left unchanged.
        /// Example: with [Shopkeeper], AddProfessionBehaviour(Builder) adds a BuilderBehaviour and
        /// makes the list [Shopkeeper, Builder], and a second such call does nothing. Only Builder,
        /// Gnome and Dwarf create a behaviour; other professions are just recorded.
        /// </summary>
        public void AddProfessionBehaviour(VillagerProfession profession, bool initialize = false) {
            List<IAgentBehaviour> behaviours = new List<IAgentBehaviour>();
            var terrain = ServiceLocator.Instance.GetService<ITerrain>();
            if (Data.UnlockedProfessions != null) {
                if (initialize || !Data.UnlockedProfessions.Contains(profession)) {
                    switch (profession) {
                        case VillagerProfession.Builder:
                            // Builder and Gnome behaviours are built from the owner's
                            // VillagerBuilderModule or VillagerGnomeModule; Dwarf maps to
                            // InhabitantBehaviour, which is built from this provider.
                            behaviours.Add(new BuilderBehaviour(Owner.GetModule<VillagerBuilderModule>(), terrain));
                            break;
                        case VillagerProfession.Gnome:
                            behaviours.Add(new GnomeBehaviour(Owner.GetModule<VillagerGnomeModule>(), terrain));
                            break;
                        case VillagerProfession.Dwarf:
                            behaviours.Add(new InhabitantBehaviour(this, terrain, _extensionManager));
                            break;
                    }
                    if (!initialize) {
                        Data.UnlockedProfessions.Add(profession);
                    }
                    foreach (var behaviour in behaviours) {
                        Owner.GetModule<AgentModule>().AddBehaviour(behaviour);
                    }
                }
            }
        }

        #region IContextMenuProvider

        public Type ContextMenu {
            get { return typeof(VillagerContextMenu); }
        }

        #endregion

        #region IDialogueProvider

        public DialogueProviderType DialogueProviderType {
            get { return DialogueProviderType.Villager; }
        }

        public MongoId DialogueProviderId {
            get { return Data.Id; }
        }

        public string DialogueProviderName {
            // The template id serves as the provider name.
            get { return (string)Template.Id; }
        }

        #endregion

        #region ITemplatenameProviderModule

        public string TemplateName {
            get { return GameEntityTypeStone.VILLAGERS.TypeString; }
        }

        #endregion

        public GameEntityType GameEntityType {
            get { return GameEntityTypeStone.VILLAGERS; }
        }

        #region IDialogueListenerModule
        public void DialogueStarted() {
            Owner.GetModule<AnimationModule>().SetVisualState("talking", null, true);
        }

        /// <summary>
        /// Returns to the dialog pose while the dialogue module's context menu is still open, and
        /// otherwise to default.
        /// </summary>
        public void DialogueEnded() {
            if (Owner.GetModule<DialogueModule>().ContextMenuOpen) {
                Owner.GetModule<AnimationModule>().SetVisualState("dialog", null, true);
            } else {
                Owner.GetModule<AnimationModule>().SetVisualState("default", null, true);
            }
        } 
        #endregion

        #region IPinActionHandler
        /// <summary>
        /// Any pin action makes the villager run a MoveAndClick interaction, but only when it has
        /// an interaction module.
        /// </summary>
        public void CommitPinAction(PinConfig pinConfig) {
            if (Owner.HasModule<EntityInteractionModule>()) {
                Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
            }
        }
        #endregion

        #region IContextMenuVisibilityHandler
        public void OnContextMenuPreOpen() {
        }

        public void OnContextMenuOpened() {
            // The sound id is the template id plus "_hi" here and "_bye" on close; a template id
            // of "baker" plays "baker_hi".
            _soundManager.PlaySound((string)Template.Id + "_hi", null, false);
        }

        public void OnContextMenuClosed() {
            _soundManager.PlaySound((string)Template.Id + "_bye", null, false);
        } 
        #endregion

        #region IRenderListenerModule
        /// <summary>
        /// Applies an Enabled value that may have been set before the renderer existed.
        /// </summary>
        public void OnRendererInit() {
            RendererInitialized = true;
            CheckIfEnabled();
        }
        #endregion
    }
}
