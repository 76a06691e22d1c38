/*
 * Bus event that hands subscribers the CreateMessageResult of a newly created friend message; the
 * result is set only by the constructor.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Friends.Backend;
namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    public class FriendMessageCreatedMessage : MessageBase
    {
        public CreateMessageResult Result { get; private set; }
        public FriendMessageCreatedMessage(object sender, CreateMessageResult result) : base(sender)
        {
            this.Result = result;
        }
    }
}
