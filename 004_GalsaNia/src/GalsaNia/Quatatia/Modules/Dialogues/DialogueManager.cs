/*
 * Central dialogue service that tracks registered speakers and providers, holds the templates
 * delivered through its template request, and owns the one DialoguePlayer for the current
 * dialogue. Every StartDialogue overload first asks MayInterrupt, then calls ResetPlayer to stop
 * the running dialogue and swap in a fresh player, then sets InDialogue and starts playback. The
 * player's finished and stopped events come back to FinishDialogue and StopDialogue. These run the
 * finished command, publish bus messages, notify providers and clear InDialogue.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues.DataTransfer;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Templates;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Dialogues.Commands;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Modules;
using GalsaNia.Quatatia.Modules.Bank;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
namespace GalsaNia.Quatatia.Modules.Dialogues {
	public class DialogueManager : InitializableService, IDialogueManager, ITemplateRequester {
		/// <summary>
		/// Null until OnGetDialoguesResult runs; before then, the LINQ lookups that read it throw
		/// ArgumentNullException.
		/// </summary>
		private List<VODialogueTemplate> _dialogues;
		private List<IDialogueProvider> _dialogueProviders;
		private HashSet<IDialogueSpeaker> _speaker = new HashSet<IDialogueSpeaker>();
		private DialoguePlayer _dialoguePlayer;
		private Camera _camera;
	    public event DialogueStateChanged OnDialogueFinished;


		public DialogueManager(IMessageBus messageBus) : base(messageBus) {
			_dialogueProviders = new List<IDialogueProvider> ();
		}

		public bool DialoguesBlocked {
			get; private set;
		}

		public IEnumerable<IDialogueProvider> DialogueProviders {
			get { return this._dialogueProviders; }
		}

		public IEnumerable<VODialogueTemplate> Dialogues {
			get { return this._dialogues; }
		}

		public Camera DialogueCamera {
			get { return this._camera; }
		}

		public DialoguePlayer DialoguePlayer {
			get { return this._dialoguePlayer; }
		}

		public bool InDialogue { get; set; }

		public override int PriorityNum {
			get { return 3; }
		}

		public void RegisterDialogueSpeaker(IDialogueSpeaker speaker) {
			this._speaker.Add (speaker);
		}

		public void DeregisterDialogueSpeaker(IDialogueSpeaker speaker) {
			this._speaker.Remove (speaker);
		}
			
		/// <summary>
		/// HashSet order is unspecified, so when two speakers share a name either one may be
		/// returned; returns null when none match.
		/// </summary>
		public IDialogueSpeaker GetSpeaker(string name) {
			return this._speaker.FirstOrDefault(e => e.SpeakerName == name);
		}

		/// <summary>
		/// Keeps registration order and ignores duplicates; GetDialogueProviderByName returns the
		/// first provider with a matching name.
		/// </summary>
		public void RegisterDialogProvider(IDialogueProvider provider) {
			if (!this._dialogueProviders.Contains (provider)) {
				this._dialogueProviders.Add (provider);
			}
		}

		public void DeregisterDialogProvider(IDialogueProvider provider) {
			if (this._dialogueProviders.Contains (provider)) {
				this._dialogueProviders.Remove (provider);
			}
		}


		/// <summary>
		/// Walks up from the node until some parent has more than one child text, then returns
		/// those siblings. A node that is its own parent is the root and ends the walk with null.
		/// If C's parent B has one text and B's parent A has three, A's three texts are returned.
		/// </summary>
		public IEnumerable<IDialogueText> GetOptionsContainingNode(IDialogueText currentNode) {
			bool stop = false;
			while(!stop){
				if (currentNode.parent == currentNode) {
					stop = true;
				} else {
					if (currentNode.parent.texts.Count() > 1) {
						return currentNode.parent.texts;
					} else {
						currentNode = currentNode.parent;
					}
				}
			}
			return null;
		}

		public IDialogueTemplate GetDialogueById(string id) {
			return this._dialogues.FirstOrDefault (each => each.Id == id);
		}

	    /// <summary>
	    /// Only an unfinished running dialogue can refuse, and then the new one gets through only
	    /// if it is not NonEssential. With no player yet, or a finished one, anything may start. On
	    /// a refusal the caller receives the running player back.
	    /// </summary>
	    private bool MayInterrupt(IDialogueTemplate NewDialogue) {
	        if (this._dialoguePlayer != null && !this._dialoguePlayer.DialogueFinished) {
	                return !NewDialogue.NonEssential;
	        }
	        return true;
	    }

		/// <summary>
		/// Stops an unfinished dialogue first, passing whether its current text has at least one
		/// child text. It then moves this manager's handlers from the old player to a new one.
		/// Stopping before detaching lets events raised inside StopDialogue still reach this
		/// manager.
		/// </summary>
		private void ResetPlayer() {
            if (this._dialoguePlayer != null && !this._dialoguePlayer.DialogueFinished) {
                this._dialoguePlayer.StopDialogue(this._dialoguePlayer.CurrentDialogueText != null && this._dialoguePlayer.CurrentDialogueText.texts != null && this._dialoguePlayer.CurrentDialogueText.texts.Count() >= 1);
			}
		    if (_dialoguePlayer != null) {
		        _dialoguePlayer.OnDialogueStopped -= StopDialogue;
		        _dialoguePlayer.OnDialogueFinished -= FinishDialogue;
		    }
		    this._dialoguePlayer = new DialoguePlayer ();
            this._dialoguePlayer.OnDialogueStopped += StopDialogue;
            this._dialoguePlayer.OnDialogueFinished += FinishDialogue;
		}

		/// <summary>
		/// Wraps a plain string in a one-text repeating template whose speaker is "owner"; because
		/// it repeats, FinishDialogue never runs DialogueFinishedCommand for it. The camera is
		/// assigned before the interrupt check, so DialogueCamera changes even on a refused call.
		/// </summary>
		public DialoguePlayer StartDialogue(IDialogueSpeaker speaker, string text, DialogueType type = DialogueType.Farewell, Camera camera = null, bool autoProgress = false) {
			this._camera = camera ?? Camera.main;
			VODialogueText newDialogueText = new VODialogueText() { text = text, speaker = "owner" };
			VODialogueTemplate template = new VODialogueTemplate() { 
				text = newDialogueText, 
				type = type,
				repeating = true,
				auto_progress = autoProgress
			};
			newDialogueText.DialogueTemplate = template;
			
			if (!MayInterrupt(newDialogueText.DialogueTemplate)) {
				return this._dialoguePlayer;
			}


			ResetPlayer ();

			this.InDialogue = !autoProgress;
			this._dialoguePlayer.StartDialogueWithoutEntity(newDialogueText, speaker);
			return this._dialoguePlayer;
		}

		public DialoguePlayer StartDialogue(IDialogueText text, Camera camera = null) {
			if (!MayInterrupt(text.DialogueTemplate)) {
				return this._dialoguePlayer;
			}
			this._camera = camera ?? Camera.main;

			ResetPlayer ();
			this.InDialogue = !text.DialogueTemplate.auto_progress;
			this._dialoguePlayer.StartDialogueWithoutEntity (text, null);
			return this._dialoguePlayer;
		}

		public DialoguePlayer StartDialogue(GameEntity owner, IDialogueText text) {
			if (!MayInterrupt(text.DialogueTemplate)) {
				return this._dialoguePlayer;
			}
			this._camera = Camera.main;

			ResetPlayer ();
			this.InDialogue = !text.DialogueTemplate.auto_progress;
			this._dialoguePlayer.StartDialogue(text, owner);
			return this._dialoguePlayer;
		}

		public DialoguePlayer StartDialogue(GameEntity owner, string locaKey, DialogueType type = DialogueType.Farewell, bool autoProgress = false) {
			VODialogueText newDialogueText = new VODialogueText() { text = locaKey, speaker = "owner" };
			VODialogueTemplate template = new VODialogueTemplate() { 
				text = newDialogueText, 
				type = type,
				repeating = true,
				auto_progress = autoProgress
			};
			newDialogueText.DialogueTemplate = template;
			if (!MayInterrupt(newDialogueText.DialogueTemplate)) {
				return this._dialoguePlayer;
			}	
			return this.StartDialogue(owner, newDialogueText);
		}

		/// <summary>
		/// A null text returns the current player unchanged. dialogueProvider must be non-null,
		/// because DialogueStarted is called on it after playback starts.
		/// </summary>
		public DialoguePlayer StartDialogue(GameEntity owner, IDialogueProvider dialogueProvider, IDialogueText text, bool markAsRead = true) {
			if (text == null || !MayInterrupt(text.DialogueTemplate)) {
				return this._dialoguePlayer;
			}
			this._camera = Camera.main;

			ResetPlayer ();
			this._dialoguePlayer.StartDialogue(text, owner);
            if (text.DialogueTemplate.type == DialogueType.Debug ||
                text.DialogueTemplate.type == DialogueType.Greeting ||
                text.DialogueTemplate.type == DialogueType.GreetingQuestAvailable ||
                text.DialogueTemplate.type == DialogueType.GreetingQuestFinish) {
                // Greeting and debug texts are marked read through DialogueReadCommand only when
                // they are unread, when markAsRead is true and when the owner has no
                // GamblerModule; owner is dereferenced here once the first two conditions hold.
                if (!text.read && markAsRead && !owner.HasModule<GamblerModule>()) {
                    DialogueReadCommand command = new DialogueReadCommand(text.DialogueTemplate, dialogueProvider);
                    command.Execute();
                }
            }
            
			this.InDialogue = !text.DialogueTemplate.auto_progress;
			dialogueProvider.DialogueStarted();
			return this._dialoguePlayer;
		}

		/// <summary>
		/// True when the template's root text and every descendant flagged needed_for_farewell are
		/// read. A root that is not needed with one needed child that is unread gives false.
		/// </summary>
		public bool MayShowFarewell(IDialogueTemplate template) {
			List<IDialogueText> texts = new List<IDialogueText>();
			texts.Add(template.text);

			return CheckIfAllNeededTextsAreRead(texts);
		}

	    public IEnumerable<IDialogueTemplate> GetInitialDialogues(string ownerId) {
	        return
	            _dialogues.Where(
	                d => d.InitialOwnerSet && d.initial_owner == ownerId).Cast<IDialogueTemplate>();
	    }

        /// <summary>
        /// Depth-first. A text passes when it is not needed_for_farewell or is read, and the first
        /// failing text returns false at once. Texts whose children are null are treated as leaves.
        /// </summary>
        private bool CheckIfAllNeededTextsAreRead(List<IDialogueText> texts) {
			bool allRead = true;

			foreach (IDialogueText text in texts) {
				allRead = allRead && (!text.needed_for_farewell || (text.needed_for_farewell && text.read));
				if (!allRead) {
					return false;
				}
				//Only check for texts if texts is set ...
				if (text.texts != null) {
					allRead = allRead && CheckIfAllNeededTextsAreRead (new List<IDialogueText> (from IDialogueText dialoguetext in text.texts select dialoguetext));
				}
			}
			return allRead;
		}

		public IDialogueProvider GetDialogueProviderByName(string name) {
			foreach (IDialogueProvider each in _dialogueProviders) {
				if (each.DialogueProviderName == name) {
					return each;
				}
			}
			return null;
		}

		/// <summary>
		/// Stops any running dialogue and leaves a fresh, idle player in its place.
		/// </summary>
		protected override void DeInitializeSelf() {
			this.ResetPlayer();	
		}

		protected override void InitializeSelf() {
			this.InDialogue = false;
            AddSubscribtionForCleanup(_bus.Subscribe<ParkSwitchingMessage>(OnParkSwitching));
            AddSubscribtionForCleanup(_bus.Subscribe<ParkSwitchedMessage>(OnParkSwitched));
		    base.IsInitializedSelf = true;
		}

		/// <summary>
		/// Handles the player's finished event; its stopped event, raised first on every stop, goes
		/// to StopDialogue.
		/// </summary>
		private void FinishDialogue (IDialogueTemplate dialogue, GameEntity owner) {
			// provider stays null for ownerless dialogues and for owners without an
			// IDialogueProvider module; the finished message is still published with that null
			// provider.
			IDialogueProvider provider = null;
			if (owner != null) {
				if (owner.HasModule<IDialogueProvider>()) {
					provider = owner.GetModule<IDialogueProvider>();

					// Only non-repeating, non-debug dialogues are removed from the provider's
					// active list.
					if (!dialogue.repeating && dialogue.type != DialogueType.Debug) {
						DialogueFinishedCommand command = new DialogueFinishedCommand(dialogue, provider);
						command.Execute();
					}
				}
			}
			if(dialogue != null && dialogue.Id != null) {
				this._bus.Publish(new DialogueFinishedMessage(this, dialogue, provider));
			}
            InDialogue = false;
		    // The bus message and the InDialogue reset come before the C# event, so handlers of
		    // that event see InDialogue false.
		    if (OnDialogueFinished != null) {
		        OnDialogueFinished(dialogue, owner);
		    }
        }

		/// <summary>
		/// InDialogue is cleared on every stop, but the stopped message and DialogueEnded happen
		/// only when the owner carries an IDialogueProvider module.
		/// </summary>
		private void StopDialogue (IDialogueTemplate dialogue, GameEntity owner) {
			InDialogue = false;
			IDialogueProvider provider = null;
			if (owner != null) {
				if (owner.HasModule<IDialogueProvider>()) {
					provider = owner.GetModule<IDialogueProvider>();
					if (owner != null) {
						this._bus.Publish(new DialogueStoppedMessage(this, dialogue, provider, owner));
					}
					provider.DialogueEnded();
				}
			}
		}

		/// <summary>
		/// Builds a TemplateRequest with the strings dialogues and getDialogues and the
		/// DBCache.Table.Dialogues table; its answer is handled by OnGetDialoguesResult.
		/// </summary>
		public ITemplateRequest GetRequest() {
			return new TemplateRequest<GetDialoguesResponse>(OnGetDialoguesResult, "dialogues", "getDialogues", DBCache.Table.Dialogues);
		}

		private void OnGetDialoguesResult(GetDialoguesResponse result, bool cached) {
			this._dialogues = result.Dialogues;
		}

        private void OnParkSwitched(ParkSwitchedMessage obj) {
            DialoguesBlocked = false;
        }

        /// <summary>
        /// DialoguesBlocked stays true from ParkSwitchingMessage until the next
        /// ParkSwitchedMessage.
        /// </summary>
        private void OnParkSwitching(ParkSwitchingMessage obj) {
            DialoguesBlocked = true;
        }
    }
}
