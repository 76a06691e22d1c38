/*
 * Holds a user's friend slot limit, which callers can both read and write.
 */
namespace GalsaNia.Quatatia.User
{

    public interface IUserFriendsInfo
    {
        int MaxFriendSlots { get; set; }   
    }
}
