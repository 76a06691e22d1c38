/*
 * Bus event carrying the updated unread message count, set only by the constructor and read-only
 * to subscribers.
 */
using GalsaNia.Core.Messages;


namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    public class UnreadMessagesCountChangedMessage : MessageBase
    {
        public int Count { get; private set; }
        public UnreadMessagesCountChangedMessage(object sender, int count) : base(sender)
        {
            this.Count = count;
        }
    }
}
