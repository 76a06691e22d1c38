/*
 * Bus event with no payload, signalling a friend note change; only the sender travels.
 */
using GalsaNia.Core.Messages;


namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    public class FriendNoteChangedMessage : MessageBase
    {
        public FriendNoteChangedMessage(object sender) : base(sender)
        {
        }
    }
}
