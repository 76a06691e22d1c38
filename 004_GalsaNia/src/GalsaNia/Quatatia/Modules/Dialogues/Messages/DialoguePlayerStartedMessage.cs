/*
 * Announces a starting dialogue; DialoguePlayer.StartDialogue publishes it with itself as both
 * sender and player.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;

namespace GalsaNia.Quatatia.Modules.Dialogues.Messages
{
    public class DialoguePlayerStartedMessage : MessageBase
    {
        public DialoguePlayer Player { get; private set; }        

        public DialoguePlayerStartedMessage(object sender, DialoguePlayer player) : base(sender)
        {
            Player = player;
        }
    }
}
