/*
 * Published after a mail is removed; pins, bulletins and the window refresh on it.
 */
namespace GalsaNia.Quatatia.Modules.Mailbox.Messages {
	public class MailRemovedMessage : AbstractMailMessage {
		public MailRemovedMessage (IMailboxManager sender) : base(sender) { }
	}
}
