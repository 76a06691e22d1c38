/*
 * Bus message carrying the user list that UserManager receives from the getAllUsers call.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.User.Messages
{
	public class AllUsersReceivedMessage : MessageBase
	{
		public List<VOUserData> Users { get; private set; }

		public AllUsersReceivedMessage( object sender, List<VOUserData> users ) 
			: base( sender )
		{
			Users = users;
		}
	}
}
