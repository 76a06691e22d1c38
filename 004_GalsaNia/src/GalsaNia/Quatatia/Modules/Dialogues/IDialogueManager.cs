/*
 * Dialogue manager contract: a finished event, blocked and in-dialogue flags, and template lookup
 * by id. It has five StartDialogue overloads that return a DialoguePlayer, and registries of
 * speakers and providers with lookup by name. It also answers option and initial-dialogue queries,
 * offers a farewell check, and exposes the dialogue camera and player.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
	public interface IDialogueManager
	{
		event DialogueStateChanged OnDialogueFinished;

        bool DialoguesBlocked { get; }
		
		IDialogueTemplate GetDialogueById(string id);
		bool InDialogue { get; }

		DialoguePlayer StartDialogue(GameEntity owner, IDialogueText text);
		/// <summary>
		/// This overload defaults to Talk with no auto progress, whereas the speaker overload
		/// defaults to Farewell.
		/// </summary>
		DialoguePlayer StartDialogue(GameEntity owner, string locaKey, DialogueType type = DialogueType.Talk,
            bool autoProgress = false);

		/// <summary>
		/// This overload takes a provider as well as the owner and text, with markAsRead defaulting
		/// to true.
		/// </summary>
		DialoguePlayer StartDialogue(GameEntity owner, IDialogueProvider dialogueProvider, IDialogueText text, bool markAsRead = true);

		DialoguePlayer StartDialogue(IDialogueSpeaker speaker, string text, DialogueType type = DialogueType.Farewell,
			Camera camera = null, bool autoProgress = false);
		DialoguePlayer StartDialogue(IDialogueText text, Camera camera = null);

		void RegisterDialogueSpeaker(IDialogueSpeaker provider);
		void DeregisterDialogueSpeaker(IDialogueSpeaker provider);
		IDialogueSpeaker GetSpeaker(string name);

		void RegisterDialogProvider(IDialogueProvider provider);
		void DeregisterDialogProvider(IDialogueProvider provider);
		IDialogueProvider GetDialogueProviderByName(string name);

		IEnumerable<IDialogueText> GetOptionsContainingNode(IDialogueText currentNode);

        IEnumerable<IDialogueTemplate> GetInitialDialogues(string ownerId);

		bool MayShowFarewell(IDialogueTemplate template);
		
		Camera DialogueCamera { get; }
		DialoguePlayer DialoguePlayer { get; }
	}
}
