/*
 * Gives a villager the gambler role: on creation it loads the gambler's starting dialogues and
 * follows gamble messages from the bus, and it reports either a "gambling" or a "disappeared"
 * visual state. The disappeared flag is the shared state. A finished gamble sets it, and the
 * per-tick UpdateSimulation clears it once GambleManager reports an active gamble again; while
 * set, it keeps the owner's dialogues suppressed. Gamble state messages separately decide when
 * dialogues may play. Assigning Owner also locks the villager's movement, and Dispose drops the
 * three bus subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Pins.Messages;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling
{
    [GameEntityModuleDependency(typeof(GambleModule))]
    public class GamblerModule : IGameEntityModule, IVisualStateProvider, ISimulationListener
    {
        private GameEntity _owner;
        private bool _disappeared;
        private readonly List<MessageSubscriptionToken> _tokens = new List<MessageSubscriptionToken>();
        private GambleManager _gambleManager;
        private IInstanceManager _instanceManager;

        /// <summary>
        /// Owner is still null inside the constructor, so the disappeared setter only stores the
        /// flag here; UpdateSimulation applies the dialogue suppression once Owner is set.
        /// </summary>
        public GamblerModule(VillagerDataProvider data, IDialogueManager dialogues, IMessageBus bus, IInstanceManager instanceManager)
        {
            RefreshGamblerDialogues(data, dialogues);
            _tokens.Add(bus.Subscribe<StartGambleMessage>(OnGambleStarted));
            _tokens.Add(bus.Subscribe<GambleFinishedMessage>(OnGambleFinished));
            _tokens.Add(bus.Subscribe<GambleStateChangedMessage>(OnGambleStateChanged));
            _gambleManager = ServiceLocator.Instance.GetService<GambleManager>();
            _instanceManager = instanceManager;
            disappeared = !_gambleManager.GambleActive();
        }

        /// <summary>
        /// Setting true suppresses the owner's dialogues, and a later switch back to false lets
        /// them play again.
        /// </summary>
        private bool disappeared
        {
            set
            {
                _disappeared = value;
                if (Owner != null && Owner.HasModule<DialogueModule>())
                {
                    Owner.GetModule<DialogueModule>().DialoguesSupressed = _disappeared;
                }
                               
            }
            get { return _disappeared; }
        }
        /// <summary>
        /// A non-null owner that has an AgentModule with a VillagerBehaviour gets that behaviour
        /// locked with the Inactive lock type. Null, or an owner lacking either, leaves movement
        /// untouched.
        /// </summary>
        public GameEntity Owner  {

            get {
                return _owner;
            }
            set {
                _owner = value;
                if (_owner != null)
                {
                    if (_owner.HasModule<AgentModule>())
                    {
                        AgentModule mod = _owner.GetModule<AgentModule>();
                        VillagerBehaviour vb = mod.GetBehaviour <VillagerBehaviour>();
                        if (vb != null) vb.Lock(Dude.MovementLockType.Inactive);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the villager's active dialogues with fresh unread entries, one per initial
        /// "char_gambler" template. It then rebuilds ActiveDialogueTemplates by looking each id up
        /// again, so both lists keep the same order and length.
        /// </summary>
        private void RefreshGamblerDialogues(VillagerDataProvider data, IDialogueManager dialogues)
        {
            IEnumerable<IDialogueTemplate> newDialogues = dialogues.GetInitialDialogues("char_gambler");
            List<IDialogue> newData = new List<IDialogue>();
            
            foreach (IDialogueTemplate template in newDialogues)
            {
                newData.Add(new VODialogue {Id = template.Id, read = false});
            }
            
            data.ActiveDialogues = newData;
            var tempdialogues = new List<IDialogueTemplate>();
            foreach (IDialogue dialogue in data.ActiveDialogues)
            {
                tempdialogues.Add(dialogues.GetDialogueById(dialogue.Id));
            }
            data.ActiveDialogueTemplates = tempdialogues;
        }

        /// <summary>
        /// Dialogues may play only in the PrePlay, Selection and First states; any other state
        /// suppresses them. Owners without a DialogueModule are skipped.
        /// </summary>
        private void OnGambleStateChanged(GambleStateChangedMessage obj)
        {
            if (Owner == null || !Owner.HasModule<DialogueModule>()) return;
            DialogueModule module = Owner.GetModule<DialogueModule>();
            module.DialoguesSupressed =
                !(obj.State == GambleModule.GambleState.PrePlay || obj.State == GambleModule.GambleState.Selection || obj.State == GambleModule.GambleState.First);
        }

        /// <summary>
        /// The setter also suppresses dialogues, and the visual state becomes disappeared until a
        /// gamble is active again.
        /// </summary>
        private void OnGambleFinished(GambleFinishedMessage obj)
        {
            disappeared = true;
        }

        private void OnGambleStarted(StartGambleMessage obj)
        {
            DialogueModule module = Owner.GetModule<DialogueModule>();
            module.DialoguesSupressed = true;
        }
        
        #region IVisualStateProvider

        /// <summary>
        /// Exactly one state is reported at a time: "disappeared" while the flag is set, otherwise
        /// "gambling"; any other name returns false.
        /// </summary>
        public bool HasVisualState(string state)
        {
            if (disappeared)
            {
                return state == "disappeared";
            }
            
            return state == "gambling";
        }

        #endregion

        /// <summary>
        /// The token list is cleared after disposal, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            foreach (MessageSubscriptionToken token in _tokens)
            {
                token.Dispose();
            }
            _tokens.Clear();
        }

        public void AdvanceSimulation(ParkState state)
        {
        }

        /// <summary>
        /// Runs only while the owner belongs to the currently loaded instance. The first block
        /// brings the gambler back once a gamble is active. The second re-applies suppression on
        /// each tick while still disappeared, because OnGambleStateChanged can switch dialogues
        /// back on regardless of the flag.
        /// </summary>
        public void UpdateSimulation()
        {
            if (Owner != null && Owner.EntityManager == _instanceManager.Current.EntityManager)
            {
                if (_gambleManager != null && _gambleManager.GambleActive() && disappeared)
                {
                    disappeared = false;
                    DialogueModule dialogueModule = Owner.GetModule<DialogueModule>();
                    if (dialogueModule != null) dialogueModule.DialoguesSupressed = false;
                }
                if (_disappeared)
                {
                    DialogueModule module = Owner.GetModule<DialogueModule>();
                    if (module != null && !module.DialoguesSupressed)
                    {
                         module.DialoguesSupressed = true;
                    }
                }
            }
        }
    }
}
