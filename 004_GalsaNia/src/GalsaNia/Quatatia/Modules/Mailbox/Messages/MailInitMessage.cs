/*
 * Published when user mails load and when a scene mailbox is assigned.
 */
namespace GalsaNia.Quatatia.Modules.Mailbox.Messages {
	public class MailInitMessage : AbstractMailMessage {
		public MailInitMessage (IMailboxManager sender) : base(sender) { }
	}
}
