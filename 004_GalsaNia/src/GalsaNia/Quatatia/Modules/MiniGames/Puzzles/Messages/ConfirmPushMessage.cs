/*
 * Bus message with no payload, published by MovableDataProvider when its pin action is committed.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Messages
{
    public class ConfirmPushMessage : MessageBase
    {
        public ConfirmPushMessage(object sender) : base(sender)
        {
        }
    }
}
