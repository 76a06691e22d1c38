/*
 * Drives the dialogue menu of one entity: it shows a "new dialogue" pin, answers the context
 * menu's open and close calls, and fills the menu with buttons for the entity's active dialogue
 * texts. Before the menu opens it loads the top-level topics; on opening it starts a quest-finish,
 * quest or greeting dialogue; buttons are then prepared and produced; on closing it may start a
 * farewell. The list of shown texts is shared state that RefreshDialogueOptionsMessage replaces,
 * either with a given option list or, when that list is null, with the top-level topics again.
 * Farewell state set while preparing buttons is read again while building them and when the menu
 * closes.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Dialogues.EntityModules
{
    public class DialogueModule : IGameEntityModule, IContextMenuVisibilityHandler, IPlayerTriggerHandler,
        IContextMenuButtonHandler, IContextMenuButtonProvider, ISimulationListener
    {
        /// <summary>
        /// Created with an infinite duration, so the pin stays until RefreshPin hides it.
        /// </summary>
        protected readonly PinConfig PIN_NEW_DIALOGUE = new PinConfig("new_dialogue", PinBaseType.Info, float.PositiveInfinity)
                                                      {
                                                          PinBaseType = PinBaseType.Info,
                                                          IconName = "bereden",
                                                          OffsetY = 100
                                                      };

        public DialogueModule(IDialogueProvider dialogueProvider, IMessageBus bus, GameEntity owner, IDialogueManager dialogueManager)
        {            
            _dialogueProvider = dialogueProvider;
            _dialogueManager = dialogueManager;
            _bus = bus;
            // Starts true so that closing the menu plays a farewell unless a clicked button clears
            // it.
            ShowFarewell = true;
            // The token is kept so the finalizer can dispose the subscription.
            AddSubscribtionForCleanup(_bus.Subscribe<RefreshDialogueOptionsMessage>(OnRefreshDialogOptions));            
        }

        public IEnumerable<IDialogueText> ActiveDialogueTexts
        {
            get { return _activeDialogueTexts; }
        }

        public GameEntity Owner { get; set; }

        public bool ContextMenuOpen { get; private set; }

        public bool DialoguesSupressed
        {
            get { return _dialoguesSupressed; }
            set
            {
                _dialoguesSupressed = value;

                // Suppressing while the menu is open closes it at once; lifting suppression never
                // reopens it.
                if (ContextMenuOpen && _dialoguesSupressed)
                {
                    ContextMenuOpen = false;
                    _bus.Publish(new RefreshContextMenuMessage(this));
                    _bus.Publish(new SetContextMenuVisibilityMessage(this, false));
                }

                RefreshPin();
            }
        }

        private IDialogueManager _dialogueManager;
        private IDialogueProvider _dialogueProvider;
        /// <summary>
        /// Texts offered as buttons; null until InitializeDialogues or an options message fills it.
        /// </summary>
        private List<IDialogueText> _activeDialogueTexts;
        private IMessageBus _bus;
        private List<MessageSubscriptionToken> _tokens;
        /// <summary>
        /// Reset to true in OnContextMenuButtonsPrepare and narrowed there and again in
        /// GetButtonConfig by every active text, so preparation has to run before the buttons are
        /// built.
        /// </summary>
        private bool _mayShowFarewell;
        /// <summary>
        /// Farewell started when the menu closes; taken from the active texts or, failing that,
        /// from the generic farewell.
        /// </summary>
        private IDialogueText _farewellText;

        private PinModule _pm;
        private bool _triggerEntered;
        private bool _dialoguesSupressed;

        private PinModule _pinModule
        {
            get
            {
                // Looked up once and cached; Owner must be assigned before the first access.
                if (_pm == null) _pm = Owner.GetModule<PinModule>();
                return _pm;
            }
        }

        public bool ShowFarewell { get; set; }

        ~DialogueModule()
        {
            // Disposes the bus subscriptions gathered through AddSubscribtionForCleanup.
            if (_tokens != null)
            {
                foreach (var token in _tokens)
                    token.Dispose();

                _tokens.Clear();
            }
        }

        public void OnPlayerEnterTrigger()
        {
            _triggerEntered = true;
            RefreshPin();
        }

        public void OnPlayerExitTrigger()
        {
            _triggerEntered = false;
            RefreshPin();
        }

        private void InitializeDialogues()
        {
            
            // The reused list is cleared so that opening the menu again does not duplicate topics.
            if(_activeDialogueTexts == null)
                _activeDialogueTexts = new List<IDialogueText>();
            else
                _activeDialogueTexts.Clear();

            foreach (var dialogueTemplate in _dialogueProvider.ActiveDialogueTemplates)
            {
                // Greeting types are left out because OnContextMenuOpened starts them directly
                // instead of offering them as buttons.
                if (dialogueTemplate.type != DialogueType.Greeting 
                    && dialogueTemplate.type != DialogueType.GreetingQuestAvailable 
                    && dialogueTemplate.type != DialogueType.GreetingQuestFinish)                
                {
                    _activeDialogueTexts.Add((IDialogueText)dialogueTemplate.text);
                }
            }
        }

        private void OnRefreshDialogOptions(RefreshDialogueOptionsMessage msg)
        {

            // Messages for another provider are ignored; a message without a provider applies to
            // every module.
            if (msg.DialogueProvider != null && msg.DialogueProvider != _dialogueProvider)                
            {
                return;
            };

            // Example: a branching text with two answers replaces the list with those two; a null
            // list restores the top-level topics.
            if (msg.DialogueTexts != null)
                _activeDialogueTexts = new List<IDialogueText>(msg.DialogueTexts.Cast<IDialogueText>());
            else
                InitializeDialogues();

            // The list is updated either way, but the menu is rebuilt and shown only while
            // dialogues are not suppressed.
            if (!_dialoguesSupressed)
            {
                _bus.Publish(new RefreshContextMenuMessage(this));
                _bus.Publish(new SetContextMenuVisibilityMessage(this, true));
            }
        }

        private void OnGoUp(ContextMenuButton button)
        {
            if (button.Config.DialogueText != null)
            {
                // Publishing the options that contain the parent moves the menu one level up the
                // tree.
                var options = _dialogueManager.GetOptionsContainingNode(button.Config.DialogueText.parent);
                _bus.Publish(new RefreshDialogueOptionsMessage(this, options, _dialogueProvider ));
            }
        }

        private void OnDialogueStartClicked(ContextMenuButton button)
        {
            _bus.Publish(new SetContextMenuVisibilityMessage(this, false));            
            _dialogueManager.StartDialogue(Owner, _dialogueProvider, button.Config.DialogueText);
        }

        private void OnDialogueStartAndEndedClicked(ContextMenuButton button)
        {
            // Clearing the flag keeps OnContextMenuClosed from playing a farewell after this
            // dialogue.
            ShowFarewell = false;
            _bus.Publish(new SetContextMenuVisibilityMessage(this, false));
            _dialogueManager.StartDialogue(Owner, _dialogueProvider, button.Config.DialogueText);
        }

        private void OnDialogueEndClicked(ContextMenuButton button)
        {            
            // Only Ender texts suppress the farewell; a Farewell-type text leaves the flag set, so
            // closing the menu then plays it.
            if (button.Config.DialogueText.DialogueTemplate.type == DialogueType.Ender)
            {
                ShowFarewell = false;
            }
        }

        private void OnDialogueEndWithoutFarewellClicked(ContextMenuButton button)
        {
            ShowFarewell = false;
        }

        /// <summary>
        /// True when the first Talk-type template among the active ones is unread; false with no
        /// templates or no Talk type.
        /// </summary>
        public bool TalkAvailable
        {
            get
            {                
                if (_dialogueProvider.ActiveDialogueTemplates != null)
                {
                    foreach (var dTemplate in _dialogueProvider.ActiveDialogueTemplates)
                    {
                        if (dTemplate.type == DialogueType.Talk)
                        {
                            // Only the first Talk-type template decides; later ones are not
                            // checked.
                            return !_dialogueProvider.ActiveDialogues.FirstOrDefault(each => each.Id == dTemplate.Id).read;
                    }
                }
            }
            return false;
            }
        }

        protected void AddSubscribtionForCleanup(MessageSubscriptionToken token)
        {
            if (_tokens == null)
                _tokens = new List<MessageSubscriptionToken>();

            _tokens.Add(token);
        }

        public void AdvanceSimulation(ParkState state)
        {
            
        }

        public void UpdateSimulation()
        {
            RefreshPin();
        }

        private void RefreshPin()
        {
            // Example: outside the trigger, with an unread Talk and the menu closed, the pin
            // shows; once the menu opens it is hidden unless the player is inside the trigger.
            if (!DialoguesSupressed && (_triggerEntered || (TalkAvailable && !ContextMenuOpen)))
                _pinModule.ShowPin(PIN_NEW_DIALOGUE);
            else
                _pinModule.HidePin(PIN_NEW_DIALOGUE);
        }

        public void OnContextMenuButtonsPrepare()
        {
            // Each menu build starts from these defaults; texts are visited in dialogue-type
            // order.
            _mayShowFarewell = true;
            _farewellText = null;

            foreach (var dialogueText in _activeDialogueTexts.OrderBy(each => each.DialogueTemplate.type))
            {
                // A single text the manager rejects is enough to forbid the farewell.
                _mayShowFarewell = _mayShowFarewell && _dialogueManager.MayShowFarewell(dialogueText.DialogueTemplate);

                // If several Farewell texts exist, the last in type order is kept.
                if (dialogueText.DialogueTemplate.type == DialogueType.Farewell)
                {
                    _farewellText = dialogueText;
                }
            }

            if (!_mayShowFarewell)
            {
                // Without an allowed farewell the dialogue movement lock is set; it is released
                // only when a farewell is allowed and a farewell text exists, and otherwise left
                // as it was.
                _bus.Publish(new SetMovementLockMessage(this, Dude.MovementLockType.Dialogue));                
            }
            else if (_farewellText != null)
            {
                _bus.Publish(new UnSetMovementLockMessage(this, Dude.MovementLockType.Dialogue));
            }
        }

        /// <summary>
        /// Runs lazily as the caller enumerates, after OnContextMenuButtonsPrepare. Ender texts get
        /// a button that closes the menu, Talk texts one that keeps it open, and at most one
        /// trailing button is either a farewell or a back button.
        /// </summary>
        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
        {
            bool isDialogueRoot = false;            
            bool browsable = false;
                        
            foreach (var dialogueText in _activeDialogueTexts.OrderBy(each => each.DialogueTemplate.type))                
            {
                // Reassigned on every pass, so after the loop it reflects only the last text in
                // type order.
                isDialogueRoot = dialogueText.DialogueTemplate.text == dialogueText;
                browsable = browsable || dialogueText.browsable;
                _mayShowFarewell = _mayShowFarewell && _dialogueManager.MayShowFarewell(dialogueText.DialogueTemplate);

                string tooltip = null;

                // A text's own topic wins; the template topic is used only for the template's root
                // text, and otherwise there is no tooltip.
                if (Loca.Exists(dialogueText.topic))
                {
                    tooltip = Loca.Get(dialogueText.topic);
                }
                else if (isDialogueRoot && Loca.Exists(dialogueText.DialogueTemplate.topic))
                {
                    tooltip = Loca.Get(dialogueText.DialogueTemplate.topic);
                }               
                // The icon follows the same fallback order, ending with "bereden" when neither the
                // text nor the root template names one.
                string icon = "bereden";

                if (!string.IsNullOrEmpty(dialogueText.icon))
                {
                    icon = dialogueText.icon;
                }                
                else if (isDialogueRoot && !string.IsNullOrEmpty(dialogueText.DialogueTemplate.icon))
                {
                    icon = dialogueText.DialogueTemplate.icon;
                }

                // Ender buttons close the menu and suppress the farewell through
                // OnDialogueStartAndEndedClicked.
                if (dialogueText.DialogueTemplate.type == DialogueType.Ender && _mayShowFarewell)
                {
                    yield return new ContextMenuButtonConfig
                                 {                                     
                                     Icon = icon,
                                     ToolTip = tooltip,
                                     CloseOnClick = true,
                                     ClickDelegate = OnDialogueStartAndEndedClicked,
                                     DialogueText = dialogueText,
                                     Priority = 4,
                                 };
                }

                // Only Talk-type texts get a normal topic button that keeps the menu open.
                if (dialogueText.DialogueTemplate.type != DialogueType.Talk) continue;

                yield return new ContextMenuButtonConfig()
                             {                                 
                                 Icon = icon,
                                 ToolTip = tooltip,
                                 CloseOnClick = false,
                                 ClickDelegate = OnDialogueStartClicked,
                                 DialogueText = dialogueText,
                                 Priority = -5
                             };
            }

            // A farewell text from the active list wins; the generic farewell is used only at root
            // level, and deeper in a browsable tree a back button takes its place.
            if (_mayShowFarewell && _farewellText != null)
            {
                yield return new ContextMenuButtonConfig
                             {
                                 Icon = _farewellText.icon != null ? _farewellText.icon : "verabschieden",
                                 CloseOnClick = true,
                                 ClickDelegate = OnDialogueEndClicked,
                                 DialogueText = _farewellText,
                                 Priority = 5,
                                 ToolTip = Loca.Exists(_farewellText.DialogueTemplate.topic) ? Loca.Get(_farewellText.DialogueTemplate.topic) : null
                             };
            }
            else if (_farewellText == null && _mayShowFarewell && isDialogueRoot)
            {                
                // fetch the general farewell dialogue if none has been loaded with a dialogue template
                var farewell = _dialogueManager.GetDialogueById("generic_farewell");
                // Stored so that OnContextMenuClosed starts the same generic farewell.
                _farewellText = farewell.text;
                yield return new ContextMenuButtonConfig
                             {
                                 Icon = "verabschieden",
                                 CloseOnClick = true,
                                 ClickDelegate = OnDialogueEndClicked,
                                 DialogueText = farewell.text,
                                 Priority = 5,
                                 ToolTip = Loca.Exists(_farewellText.DialogueTemplate.topic) ? Loca.Get(_farewellText.DialogueTemplate.topic) : null
                             };
            }
            else if (!isDialogueRoot && browsable)
            {                
                yield return new ContextMenuButtonConfig()
                             {
                                 Icon = "zurueck",                                                                  
                                 CloseOnClick = false,
                                 ClickDelegate = OnGoUp,
                                 DialogueText = _activeDialogueTexts.FirstOrDefault(),
                                 Priority = 5
                             };                
            }
        }

        public void OnContextMenuClosed()
        {
			// Cleared before UpdateSimulation so the pin can show again.
			ContextMenuOpen = false;
            UpdateSimulation();
            Owner.GetModule<AnimationModule>().SetVisualState("default", null, true);
            _bus.Publish(new UnSetMovementLockMessage(this, Dude.MovementLockType.Dialogue));

            // Plays the farewell chosen while building buttons unless a clicked button cleared the
            // flag.
            if (ShowFarewell)
            {
                _dialogueManager.StartDialogue(Owner, _dialogueProvider, _farewellText);
            }
            // Reset for the next time the menu opens.
            ShowFarewell = true;
        }

        public void OnContextMenuOpened()
        {
            // While suppressed, the open flag stays false and no dialogue starts.
            if (DialoguesSupressed) return;

            ContextMenuOpen = true;
            _pinModule.HideAllPins();
            IDialogueTemplate greetingTemplate = null;
            IDialogueTemplate questTemplate = null;
            IDialogueTemplate showQuestFinishTemplate = null;

            // For the two quest greeting types, the last template found of each type is used.
            foreach (var template in _dialogueProvider.ActiveDialogueTemplates)
            {                
                if (template.type == DialogueType.Greeting)
                {
                    // An unread, non-repeating greeting is kept once found; otherwise the last
                    // greeting found is used.
                    if (greetingTemplate == null || greetingTemplate.repeating || greetingTemplate.text.read)
                    {
                        greetingTemplate = template;
                    }
                }
                else if(template.type == DialogueType.GreetingQuestAvailable)
                {
                    questTemplate = template;                    
                }

                else if (template.type == DialogueType.GreetingQuestFinish)
                {
                    showQuestFinishTemplate = template;                    
                }
            }            

            //Check if the player can talk to the entity to finish a quest
            EntityTaskModule entityTaskModule = Owner.GetModule<EntityTaskModule>();

            // A ready quest finish beats an available quest, which beats the greeting; entities
            // without EntityTaskModule can only greet.
            if (showQuestFinishTemplate != null && entityTaskModule != null && entityTaskModule.QuestFinishAvailable)
            {
                // Start the quest finish dialog
                var view = _dialogueManager.GetDialogueById(showQuestFinishTemplate.Id);
                // Dialogues that auto-progress keep the menu visible; all others hide it while
                // they play.
                if (!view.auto_progress)
                    _bus.Publish(new SetContextMenuVisibilityMessage(this, false));

                _dialogueManager.StartDialogue(Owner, _dialogueProvider, view.text);
            }
            //Check if the player can talk to the entity to start a quest
            else if (questTemplate != null && entityTaskModule != null && entityTaskModule.QuestAvailable)
            {
                // Start the proper dialog
                var view = _dialogueManager.GetDialogueById(questTemplate.Id);
                if (!view.auto_progress)
                    _bus.Publish(new SetContextMenuVisibilityMessage(this, false));
                _dialogueManager.StartDialogue(Owner, _dialogueProvider, view.text);                
            }            
            //Else play normal greeting
            else if(greetingTemplate != null)
            {
                // Start the proper dialog
                var view = _dialogueManager.GetDialogueById(greetingTemplate.Id);
                if (!view.auto_progress)
                    _bus.Publish(new SetContextMenuVisibilityMessage(this, false));
                _dialogueManager.StartDialogue(Owner, _dialogueProvider, view.text);
            }            
        }

        public void OnContextMenuPreOpen()
        {
            if (DialoguesSupressed) return;

            // Loads the top-level topics before the menu asks for buttons.
            InitializeDialogues();
            // Requires the player singleton to exist.
            Owner.GetModule<AgentModule>().RotateAgentToEntity(PlayerModule.Instance.Owner);
            Owner.GetModule<AnimationModule>().SetVisualState("dialog", null, true);
        }
    }
}
