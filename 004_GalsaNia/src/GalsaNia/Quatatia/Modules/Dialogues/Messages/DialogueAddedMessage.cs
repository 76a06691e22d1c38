/*
 * Carries a dialogue template added for a dialogue provider, so bus subscribers can tell which
 * provider gained which dialogue.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;

namespace GalsaNia.Quatatia.Modules.Dialogues.Messages
{
    public class DialogueAddedMessage : MessageBase
    {
        public IDialogueTemplate Dialogue { get; private set; }
        public IDialogueProvider DialogueProvider { get; private set; }

        public DialogueAddedMessage(object sender, IDialogueTemplate dialogue, IDialogueProvider dialogueProvider)
                : base(sender)
        {
            Dialogue = dialogue;
            DialogueProvider = dialogueProvider;
        }
    }
}
