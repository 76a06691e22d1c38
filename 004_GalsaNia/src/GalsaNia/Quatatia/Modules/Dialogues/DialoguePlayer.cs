/*
 * Plays one dialogue tree for an owner entity or a bare speaker, revealing the current line
 * through a character stack and raising events as lines start and finish, speakers change and the
 * dialogue stops. StartDialogue loads the first text, then each ProgressDialogue call either
 * completes the line still being revealed or moves on to the next one. When a text branches or
 * ends, the player does not choose the next text itself; it publishes
 * RefreshDialogueOptionsMessage for the owner's dialogue provider, and ProgressDialogue reports
 * false. StopDialogue closes the run, raising either the finished or the canceled event and
 * clearing the current text.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
    public class DialoguePlayer
    {
        public event DialogueTextStateChanged OnNewTextStarted;
        public event DialogueTextStateChanged OnTextFinished;
        public event DialogueSpeakerChanged OnSpeakerChanged;
        public event DialogueStateChanged OnDialogueStopped;
        public event DialogueStateChanged OnDialogueFinished;
        public event DialogueStateChanged OnDialogueCanceled;

        public IDialogueSpeaker CurrentSpeaker
        {
            get { return _currentSpeaker; }
        }

        public IDialogueText CurrentDialogueText
        {
            get { return _currentDialogueText; }
        }

        /// <summary>
        /// Holds the characters of the current line not yet revealed, first character on top; it
        /// becomes null once the line is finished.
        /// </summary>
        public Stack<char> CurrentDialogueTextStack
        {
            get { return _currentDialogueTextStack; }
        }

        public Vector3 BubblePosition
        {
            get { return _currentSpeaker.GetWorldPos(); }
        }

        public bool DialogueFinished { get; private set; }

        public DialoguePlayer()
        {
            _bus = ServiceLocator.Instance.GetService<IMessageBus>();
            _dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
            _soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
        }

        private IMessageBus _bus;
        private IDialogueText _currentDialogueText;
        private Stack<char> _currentDialogueTextStack;
        private IDialogueManager _dialogueManager;
        private ISoundManager _soundManager;
        /// <summary>
        /// True once the current line is fully shown or the dialogue has stopped; ProgressDialogue
        /// reads it together with the stack to choose between completing and advancing.
        /// </summary>
        private bool _currentTextFinished;
        private GameEntity _owner;
        private IDialogueSpeaker _currentSpeaker;
        private IDialogueSpeaker _previousSpeaker;
        /// <summary>
        /// Speaker used for texts whose speaker id is "owner"; taken from the owner entity's module
        /// or passed directly to StartDialogueWithoutEntity.
        /// </summary>
        private IDialogueSpeaker _ownerSpeaker;

        public void StartDialogueWithoutEntity(IDialogueText text, IDialogueSpeaker speaker)
        {
            // Must be set before StartDialogue, which replaces it only when an owner entity
            // exists.
            _ownerSpeaker = speaker;
            // With no owner, branching or ending texts make GetNextDialogueText return null
            // without publishing any options message.
            StartDialogue(text, null);
        }
        public void StartDialogue(IDialogueText text, GameEntity owner)
        {
            DialogueFinished = false;
            _bus.Publish(new DialoguePlayerStartedMessage(this, this));
            _currentDialogueText = text;
            _owner = owner;
            if (_owner != null) _ownerSpeaker = owner.GetModule<IDialogueSpeaker>();
            // Passing true shows the given text itself instead of looking for its successor.
            ProgressDialogue(true);

            // Attack protection is granted under the DialoguePlaying reason and lifted under the
            // same reason in StopDialogue.
            if (PlayerModule.Instance != null)
                PlayerModule.Instance.SetMayBeAttacked(false, MayNotBeAttackedReason.DialoguePlaying);
        }

        public void StopDialogue(bool canceled = false)
        {
            // Protection and DialogueFinished are reset even when no text is active, so a repeated
            // call does this work but raises no events.
            if (PlayerModule.Instance != null)
                PlayerModule.Instance.SetMayBeAttacked(true, MayNotBeAttackedReason.DialoguePlaying);
            DialogueFinished = true;
            if (_currentDialogueText == null) return;

			_currentTextFinished = true;

            // The stopped event always comes before exactly one of the canceled or finished
            // events.
            if (OnDialogueStopped != null)
                OnDialogueStopped(_currentDialogueText.DialogueTemplate, _owner);

            if (canceled)
            {
                if (OnDialogueCanceled != null)
                    OnDialogueCanceled(_currentDialogueText.DialogueTemplate, _owner);
            }
            else
            {
                if (OnDialogueFinished != null)                
                    OnDialogueFinished(_currentDialogueText.DialogueTemplate, _owner);
            }

            _currentDialogueText = null;
        }

        public void FinishDialogueText()
        {
            if (_currentDialogueText == null) return;
            
            _currentDialogueText.read = true;

            _currentTextFinished = true;
            // Dropping the stack sends the next ProgressDialogue call into the advancing branch.
            _currentDialogueTextStack = null;

            if (OnTextFinished != null) OnTextFinished(_currentDialogueText);
        }

        /// <summary>
        /// Returns false only when there is no single next text to move to; completing a partly
        /// shown line or loading a text returns true. Example: on a line still being revealed, one
        /// call shows it fully and a second call advances.
        /// </summary>
        public bool ProgressDialogue(bool initialDialogueText = false, bool playSound = false)
        {
            if(_currentDialogueTextStack != null && !_currentTextFinished)
            {
                FinishDialogueText();
            } 
            else
            {
                if(!initialDialogueText)
                {
                    var nextText = GetNextDialogueText(_currentDialogueText);
                    // The click sound plays before the null check, so it is heard even when the
                    // dialogue cannot advance.
                    if(playSound) _soundManager.PlaySound("text_click");
                    // The current text stays unchanged here, so the options published for it still
                    // refer to it.
                    if (nextText == null) return false;                    

                    _currentDialogueText = nextText;         
                }

                if(_currentDialogueText != null)
                {
                    SetSpeaker();
                    _currentDialogueTextStack = new Stack<char>();
                    var textString = string.Empty;

                    // The stored text is a localization key; the stack is filled from the
                    // localized string.
                    textString = Loca.Get(_currentDialogueText.text);

                    // Pushing in reverse leaves the first character on top, so popping yields the
                    // line in reading order; e.g. "Hi" pushes 'i' and then 'H'.
                    foreach (var character in textString.ToCharArray().Reverse())
                        _currentDialogueTextStack.Push(character);                    

                    if (OnNewTextStarted != null) OnNewTextStarted(_currentDialogueText);

                    PlaySpecialAnimation();

                    PlayDialogueSound();

                    _currentTextFinished = false;
                }
            }
            return true;
        }

        private void PlayDialogueSound()
        {
            if(_currentDialogueText != null && _currentDialogueText.play_speaker_hi)
            {
                // The sound name is built from the speaker id, e.g. speaker "advisor" plays
                // "advisor_hi".
                _soundManager.PlaySound(_currentDialogueText.speaker + "_hi");
            }
        }

        private void PlaySpecialAnimation()
        {
            if(_currentDialogueText == null || 
               (string.IsNullOrEmpty(_currentDialogueText.animation) && string.IsNullOrEmpty(_currentDialogueText.animation_state))) return;
            GameEntity speaker=null;
            // "player" and "advisor" map to singleton owners; any other id is matched against
            // villager template ids in the current instance, and the first match is used.
            if (_currentDialogueText.speaker == "player")
            {
                speaker = PlayerModule.Instance.Owner;
            }
            else if (_currentDialogueText.speaker == "advisor")
            {
                speaker = Advisor.AdvisorModule.Instance.Owner;
            }
            else
            {
                var villagers = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.
                    GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
                speaker = villagers.FirstOrDefault(
                    e => e.GetModule<VillagerDataProvider>().Template.Id == _currentDialogueText.speaker);
            }
            if(speaker != null)
            {
                // A named animation takes precedence over an animation state when both are set;
                // the state is queued with the second argument true.
                if (!string.IsNullOrEmpty(_currentDialogueText.animation))
                    speaker.GetModule<AgentModule>().AddBehaviourJob(new SpecialAnimationJob(_currentDialogueText.animation, false));
                else
                    speaker.GetModule<AgentModule>().AddBehaviourJob(new SpecialAnimationJob(_currentDialogueText.animation_state, true));
            }
        }

        private void SetSpeaker()
        {
            if (_currentDialogueText == null) return;

            if (_currentDialogueText.speaker == "owner") _currentSpeaker = _ownerSpeaker;
            else _currentSpeaker = _dialogueManager.GetSpeaker(_currentDialogueText.speaker);   

            bool changed = false;

            // Fires when no speaker was found, when the speaker object differs, or when the
            // previous speaker's name differs from the text's speaker id; for "owner" lines the id
            // compared is the literal "owner", so the event fires unless the speaker carries that
            // name.
            if (_currentSpeaker == null || _currentSpeaker != _previousSpeaker || _previousSpeaker.SpeakerName != _currentDialogueText.speaker)
                changed = true;

            if (OnSpeakerChanged != null && changed) OnSpeakerChanged(_currentSpeaker);

            _previousSpeaker = _currentSpeaker;
        }

        /// <summary>
        /// Returns a text only when the current one has exactly one child; otherwise it asks the
        /// owner's context menu to show choices and returns null.
        /// </summary>
        private IDialogueText GetNextDialogueText(IDialogueText currentText)
        {
            if (currentText.texts != null && currentText.texts.Count() > 0)
            {
				if (currentText.texts.Count () == 1) return currentText.texts.First ();

                if (_owner == null) return null;
                // Several children become the offered options, e.g. three answers produce a
                // message carrying those three texts.
                _bus.Publish(new RefreshDialogueOptionsMessage(this, currentText.texts, _owner.GetModule<IDialogueProvider>() ));
            }
            else if (!currentText.browsable)
            {
                if (_owner == null) return null;
                // A null option list makes DialogueModule rebuild its top-level topics.
                _bus.Publish(new RefreshDialogueOptionsMessage(this, null, _owner.GetModule<IDialogueProvider>()));
            }
            else
            {
                // A browsable text without children offers the option set that contains it again,
                // so the player can pick a sibling.
                IEnumerable<IDialogueText> previousTexts = _dialogueManager.GetOptionsContainingNode(currentText);
                if (_owner == null) return null;
                _bus.Publish(new RefreshDialogueOptionsMessage(this, previousTexts, _owner.GetModule<IDialogueProvider>()));
            }

            return null;
        }
    }
}
