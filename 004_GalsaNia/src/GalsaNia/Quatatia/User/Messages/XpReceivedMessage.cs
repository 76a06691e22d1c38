/*
 * Bus message carrying an amount of XP received, stored as an int.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.User.DataTransfer;

namespace GalsaNia.Quatatia.User.Messages
{
	public class XpReceivedMessage : MessageBase
	{
		public int ReceivedXp { get; set; }

		public XpReceivedMessage( object sender, int receivedXp )
			: base( sender )
		{
			ReceivedXp = receivedXp;
		}
	}
}
