/*
 * Announces over the message bus that a dialogue template has finished, together with the provider
 * that template belongs to.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;

namespace GalsaNia.Quatatia.Modules.Dialogues.Messages
{
    public class DialogueFinishedMessage : MessageBase
    {
        public IDialogueTemplate Dialogue { get; private set; }
        public IDialogueProvider DialogueProvider { get; private set; }

        public DialogueFinishedMessage(object sender, IDialogueTemplate dialogue, IDialogueProvider dialogueProvider)
                : base(sender)
        {
            Dialogue = dialogue;
            DialogueProvider = dialogueProvider;
        }
    }
}
