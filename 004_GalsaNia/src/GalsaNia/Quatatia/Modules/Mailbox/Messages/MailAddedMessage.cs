/*
 * Published by MailboxManager after a mail is appended to its list.
 */
namespace GalsaNia.Quatatia.Modules.Mailbox.Messages {
	public class MailAddedMessage : AbstractMailMessage {
		public MailAddedMessage (IMailboxManager sender) : base(sender) { }
	}
}
