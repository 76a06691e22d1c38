/*
 * Callback type that receives the dialogue text whose state changed.
 */
namespace GalsaNia.Quatatia.Modules.Dialogues
{
    public delegate void DialogueTextStateChanged(IDialogueText dialogueText);
}
