using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Friends.ManagerHelper
{
    /// <inheritdoc cref="IFriendMessagesManager"/>
    public class FriendMessagesManager : IFriendMessagesManager
    {
        private FriendsService _service;
        private IMessageBus _bus;
        private IFriendsManager _manager;
        private ILocalization _loca;

        public FriendMessagesManager(FriendsService service, IMessageBus bus, IFriendsManager manager,
            ILocalization loca)
        {
            _service = service;
            _bus = bus;
            _manager = manager;
            _loca = loca;
        }

        public List<MongoId> FriendsWithMessages { get; set; }

        public void Initialize()
        {
            _service.sendMessage.OnComplete += sendMessage_OnComplete;
            _service.sendMessage.OnError += sendMessage_OnError;

            _service.getMessages.OnComplete += getMessages_OnComplete;
            _service.getMessages.OnError += getMessages_OnError;
        }

        public void DeInitialize()
        {
            _service.sendMessage.OnComplete -= sendMessage_OnComplete;
            _service.sendMessage.OnError -= sendMessage_OnError;

            _service.getMessages.OnComplete -= getMessages_OnComplete;
            _service.getMessages.OnError -= getMessages_OnError;
        }

        public void SendMessage(IFriend friend, string message)
        {
            _service.SendMessage(friend.InviteId, message);
        }

        public void GetMessages(IFriend friend)
        {
            _service.GetMessages(friend.InviteId);
            FriendsWithMessages.Remove(friend.Id);
            _bus.Publish(new UnreadMessagesCountChangedMessage(this, FriendsWithMessages.Count));
        }

        public void FriendsNewsReceived(Backend.GetFriendNewsResponse response)
        {
            FriendsWithMessages = response.FriendsWithMessages;
            _bus.Publish(new UnreadMessagesCountChangedMessage(this, FriendsWithMessages.Count));
        }

        public bool FriendHasUnreadMessages(IFriend friend)
        {
            return FriendsWithMessages.Contains(friend.Id);
        }

        private void sendMessage_OnComplete(FriendMessageResult response)
        {
            if (response == FriendMessageResult.MESSAGE_RESULT_ERROR_DOUBLE)
            {
                _bus.Publish(new ShowTextMessage(this,
                    _loca.GetString("popup_content_message_result_error_double"),
                    _loca.GetString("popup_title_message_result_error"), string.Empty));
            }
            else if (response == FriendMessageResult.MESSAGE_RESULT_ERROR_SPAM)
            {
                _bus.Publish(new ShowTextMessage(this,
                    _loca.GetString("popup_content_message_result_error_spam"),
                    _loca.GetString("popup_title_message_result_error"), string.Empty));
            }
        }

        private void sendMessage_OnError(Core.WebServices.WebError error)
        {
        }

        private void getMessages_OnComplete(List<VOMessage> response)
        {
            _bus.Publish(new FriendMessagesReceivedMessage(this, response.Cast<IFriendMessage>()));
        }

        private void getMessages_OnError(Core.WebServices.WebError error)
        {
        }
    }
}
