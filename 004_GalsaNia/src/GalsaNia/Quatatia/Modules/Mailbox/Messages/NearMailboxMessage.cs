/*
 * Says whether the player is inside the mailbox trigger; MailboxButton stores the flag.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Mailbox.Messages {
	public class NearMailboxMessage : MessageBase {

		public NearMailboxMessage (object sender, bool near) : base(sender) {
			Near = near;
		}

		public bool Near { get; private set; }
	}

}
