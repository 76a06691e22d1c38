/*
 * Bus event that hands subscribers a batch of received friend messages. The sequence is stored
 * exactly as passed, so any laziness or later changes in it reach every reader.
 */
using GalsaNia.Core.Messages;
using System.Collections.Generic;
using IFriendMessage = GalsaNia.Quatatia.Modules.Friends.IFriendMessage;
namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    public class FriendMessagesReceivedMessage : MessageBase
    {
        public IEnumerable<IFriendMessage> Messages { get; private set; }
        public FriendMessagesReceivedMessage(object sender,IEnumerable<IFriendMessage> messages) : base(sender)
        {
            this.Messages = messages;
        }
    }
}
