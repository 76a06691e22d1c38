/*
 * Fourteen invite validation outcomes with implicit values from New = 0. Invite here is 10, unlike
 * FriendState, where Invite is 0.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    public enum ValidateInviteState
    {
        New,
        Email,
        Unknown,
        User,
        Accepted,
        Deleted,
        Amount,
        Occupied,
        Blocked,
        ConnectionError,

        Invite,
        UserInvited,
        FriendInvited,
        Friendfeature,
    }
}
