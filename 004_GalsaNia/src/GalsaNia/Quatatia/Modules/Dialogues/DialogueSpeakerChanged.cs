/*
 * Callback type that receives the dialogue speaker that changed.
 */
namespace GalsaNia.Quatatia.Modules.Dialogues
{
	public delegate void DialogueSpeakerChanged(IDialogueSpeaker dialogueSpeaker);
}
