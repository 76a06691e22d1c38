/*
 * A gift from a friend, identified only by a username that cannot change after construction.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
	public class FriendGift
	{
		public string Username { get; private set; }

		public FriendGift(string username)
		{
			Username = username;
		}
	}
}
