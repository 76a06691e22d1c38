/*
 * Relation states run from Invite = 0, the default, to Deleted = 4.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    public enum FriendState
    {
        Invite = 0,
        UserInvited,
        FriendInvited,
        Accepted,
        Deleted,
    }
}
