/*
 * Cutscene actor action that starts a Talk dialogue for LocaKey when triggered, and stops the
 * dialogue player when the action ends.
 */
using CinemaDirector;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cutscenes
{
    [CutsceneItem("Studio Tools", "Display Dialogue Text", new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem })]
    public class DisplayDialogueTextEvent : CinemaActorAction
	{
        public string LocaKey;
		public Camera Camera;

		public override void End(GameObject Actor)
        {
            ServiceLocator.Instance.GetService<IDialogueManager>().DialoguePlayer.StopDialogue();
		}

		public override void Trigger(GameObject Actor)
        {
            // The speaker is the first IDialogueSpeaker found on the actor or its children, and
            // Camera is passed along with it.
            ServiceLocator.Instance.GetService<IDialogueManager>().StartDialogue(Actor.GetComponentInChildren<IDialogueSpeaker>(), LocaKey, DialogueType.Talk, Camera, false);
        }
	}
}
