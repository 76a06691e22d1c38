/*
 * Bus message that UserManager publishes with the server's yes/no answer to the version check.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.User.Messages
{
	public class GameVersionValidatedMessage : MessageBase
	{
		public bool VersionValid
		{
			get; private set;
		}

		public GameVersionValidatedMessage( object sender, bool versionValid ) 
			: base( sender )
		{
			VersionValid = versionValid;
		}
	}
}
