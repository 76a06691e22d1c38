/*
 * Bus message that pairs a dialogue text with the game entity that owns it. DialogueText can be
 * set after construction, while Owner is fixed in the constructor.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Dialogues.Messages
{
    public class StartDialogueMessage : MessageBase
    {
        public StartDialogueMessage(object sender, IDialogueText dialogueText, GameEntity owner)
            : base(sender)
        {
            Owner = owner;
            DialogueText = dialogueText;
        }

        public IDialogueText DialogueText { get; set; }

        public GameEntity Owner { get; private set; }
    }
}
