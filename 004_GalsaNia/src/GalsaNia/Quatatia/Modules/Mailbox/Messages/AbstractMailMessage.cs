/*
 * Base for mail messages: the constructor records the sender's has-mail flag and whatever GetMails
 * returns, which for MailboxManager is its own list.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Mailbox.Messages {

	public class AbstractMailMessage : MessageBase {
		public AbstractMailMessage(IMailboxManager sender) : base(sender) {
			UserHasMails = sender.UserHasMails;
			Mails = sender.GetMails();
		}

		public Boolean UserHasMails {get; private set;}
		public IEnumerable<IMail> Mails {get; private set;}
	}
}
