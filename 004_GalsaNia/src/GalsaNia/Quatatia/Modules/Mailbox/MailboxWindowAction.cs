/*
 * Carries the mailbox window's open option AllowCollect, which gates the collect button.
 */
using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Mailbox {

	public class MailboxWindowAction : BaseWindowAction {

		public MailboxWindowAction (bool allowCollect){
			AllowCollect = allowCollect;
		}

		public bool AllowCollect {get; private set;}
	}
}
