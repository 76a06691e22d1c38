/*
 * Starts a visit for an IFriend and returns the visited friend as an IFriendsUiSubject.
 */
namespace GalsaNia.Quatatia.Modules.Friends.ManagerHelper
{
    public interface IFriendVisitManager
    {
        void VisitFriend(IFriend iFriend);
        IFriendsUiSubject GetVisitingFriend();

    }
}
