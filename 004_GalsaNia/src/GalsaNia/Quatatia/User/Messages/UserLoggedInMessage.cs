/*
 * Bus message with no payload, published by UserManager after a successful login.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.User.Messages
{
	public class UserLoggedInMessage : MessageBase
	{
		public UserLoggedInMessage( object sender )
			: base( sender )
		{
		}
	}
}
