/*
 * Reports a stopped dialogue on the message bus with its template, the provider it came from and
 * the speaking entity, so listeners need no further lookup.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;

namespace GalsaNia.Quatatia.Modules.Dialogues.Messages
{
    public class DialogueStoppedMessage : MessageBase
    {
        public IDialogueTemplate Dialogue { get; private set; }
        public IDialogueProvider DialogueProvider { get; private set; }
        public GameEntity Speaker { get; private set; }

        public DialogueStoppedMessage(object sender, IDialogueTemplate dialogue, IDialogueProvider dialogueProvider, GameEntity speaker)
                : base(sender)
        {
            Dialogue = dialogue;
            DialogueProvider = dialogueProvider;
            Speaker = speaker;
        }
    }
}
