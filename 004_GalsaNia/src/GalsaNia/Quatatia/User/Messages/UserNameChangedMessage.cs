/*
 * Bus message that UserManager publishes after a name change, carrying the server response whether
 * the change succeeded or failed.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.User.DataTransfer;

namespace GalsaNia.Quatatia.User.Messages
{
	public class UserNameChangedMessage : MessageBase
	{
		public ChangeUserNameResponse Response { get; set; }

		public UserNameChangedMessage( object sender, ChangeUserNameResponse response ) 
			: base( sender )
		{
			this.Response = response;
		}
	}
}
