/*
 * Messaging keyed by IFriend; GetMessages returns void, so its results surface elsewhere.
 */
namespace GalsaNia.Quatatia.Modules.Friends.ManagerHelper
{
    public interface IFriendMessagesManager
    {
        void SendMessage(IFriend friend, string message);
        void GetMessages(IFriend friend);
        bool FriendHasUnreadMessages(IFriend friend);
    }
}
