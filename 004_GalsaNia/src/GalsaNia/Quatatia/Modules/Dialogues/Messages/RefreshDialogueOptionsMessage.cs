/*
 * Message that carries a dialogue provider and a sequence of dialogue texts over the bus. The
 * trigger actions here publish it with a null text list after they change a provider's active
 * dialogues.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Dialogues.Messages
{
    public class RefreshDialogueOptionsMessage : MessageBase
    {
        public RefreshDialogueOptionsMessage(object sender, IEnumerable<IDialogueText> dialogueTexts, IDialogueProvider dialogueProvider) : base(sender)
        {
            DialogueTexts = dialogueTexts;
            DialogueProvider = dialogueProvider;
        }
        public IEnumerable<IDialogueText> DialogueTexts { get; private set; }
        public IDialogueProvider DialogueProvider { get; private set; }
    }
}
