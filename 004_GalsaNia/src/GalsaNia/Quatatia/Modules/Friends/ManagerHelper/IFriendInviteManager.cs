/*
 * Invite operations: OpenFriendInvite takes nothing, CreateInvite takes a name string, and accept
 * and delete each take an IFriend.
 */
using GalsaNia.Quatatia.Modules.Friends.Backend;

namespace GalsaNia.Quatatia.Modules.Friends.ManagerHelper
{
    public interface IFriendInviteManager
    {
        void OpenFriendInvite();
        void CreateInvite(string name);
        void AcceptInvite(IFriend friend);
        void DeleteInvite(IFriend friend);
    }
}
