/*
 * Bus event with no payload; CompleteAllFriendJobsRequestCommand also publishes it when its action
 * is done.
 */
using GalsaNia.Core.Messages;


namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    public class FriendRemovedMessage : MessageBase
    {
        public FriendRemovedMessage(object sender) : base(sender)
        {
        }
    }
}
