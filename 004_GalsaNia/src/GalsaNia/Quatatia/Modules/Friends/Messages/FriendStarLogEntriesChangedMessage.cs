/*
 * Bus event carrying the friend star log entries as a public array field, which the constructor
 * fills and any holder can reassign.
 */
using GalsaNia.Core.Messages;


namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    public class FriendStarLogEntriesChangedMessage : MessageBase
    {
        public VOFriendStarLogEntry[] Entries;
        public FriendStarLogEntriesChangedMessage(object sender, VOFriendStarLogEntry[] entries) : base(sender)
        {
            Entries = entries;
        }
    }
}
