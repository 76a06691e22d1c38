using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    /// <summary>
    /// Is broadcasted when friend invites were received.
    /// </summary>
    public class FriendInvitesReceivedMessage : MessageBase
    {

        /// <summary>
        /// Pending invite count, taken from server news or from the local counter after an accept.
        /// </summary>
        public int Count { get; private set; }

        public FriendInvitesReceivedMessage(object sender, int count) : base(sender)
        {
            Count = count;
        }
    }
}
