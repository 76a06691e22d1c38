/*
 * Bus message that UserManager publishes with the full GetUserResponse once the user data has
 * arrived.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.User.DataTransfer;

namespace GalsaNia.Quatatia.User.Messages
{
	public class UserDataReceivedMessage : MessageBase
	{
		public GetUserResponse UserData { get; private set; }

		public UserDataReceivedMessage( object sender, GetUserResponse userData )
			: base( sender )
		{
			UserData = userData;
		}
	}
}
