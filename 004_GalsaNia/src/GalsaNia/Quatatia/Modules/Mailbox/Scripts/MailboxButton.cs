/*
 * HUD button for the mailbox. It keeps the new-mail bulletin in step with the mail messages and
 * remembers, from NearMailboxMessage, whether the player stands at the mailbox. Opening from the
 * button shows the window only when the player is near; otherwise the advisor speaks a line.
 */
using GalsaNia.Core.Service;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.InfoBulletin;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Quatatia.Modules.Mailbox.Messages;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using GalsaNia.Scripts;
using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Mailbox.Scripts {
	public class MailboxButton : ViewModelBehavior, IBulletinProvider {

		/// <summary>
		/// Holds the last instance to awake.
		/// </summary>
		public static MailboxButton Instance;
		
		public Image Icon;
		public BadgeNumber BadgeNumber;

		public GameObject BulletinTarget {
			get {
				var mailbox = _serviceLocator.GetService<IMailboxManager>().MailBox;
				// Points at the scene mailbox, or at nothing before one has registered.
				return mailbox != null ? mailbox.gameObject : null;
			}
		}

		/// <summary>
		/// False until a NearMailboxMessage says otherwise.
		/// </summary>
		private bool _nearMailbox;
		
		private IDialogueManager _dialogueManager;

		public override void OnAwake () {
			Icon.enabled = false;
			BadgeNumber.SetActive(false);
			base.OnAwake();
			Instance = this;
		}

		protected override void registerServices () {
			base.registerServices();
			_dialogueManager = _serviceLocator.GetService<IDialogueManager>();
		}

		protected override void Init () {
		    base.Init();
			AddSubscribtionForCleanup(_bus.Subscribe<MailInitMessage>( OnMailInitMessage ));
			AddSubscribtionForCleanup(_bus.Subscribe<MailAddedMessage>( OnMailAddedMessage ));
			AddSubscribtionForCleanup(_bus.Subscribe<MailRemovedMessage>( OnMailRemovedMessage));
			AddSubscribtionForCleanup(_bus.Subscribe<NearMailboxMessage>( OnNearMailboxMessage));
		}

		public void OpenMailboxWindow () {
			if (_nearMailbox) { 
		    // Inside this branch _nearMailbox is true, so the window opens with collecting
		    // allowed.
		    _bus.Publish( new Navigate( this, typeof( MailboxWindow ), NavigateAction.Show, windowAction: new MailboxWindowAction(_nearMailbox)));
			} else {
			var dialogueText = new VODialogueText
			{
				text = "advisor_goto_mailbox_text",
				speaker = "advisor"
			};
			// The dialogue is built inline from a text and a template that refers back to it,
			// marked repeating and auto-progressing.
			dialogueText.DialogueTemplate = new VODialogueTemplate
			{
				text = dialogueText,
				type = DialogueType.Talk, 
				repeating = true,
				auto_progress = true
			};
			_dialogueManager.StartDialogue(dialogueText);
			}
		}

		private void OnMailInitMessage (MailInitMessage msg) {
			Refresh( msg );
		}

		private void OnMailAddedMessage (MailAddedMessage msg) {
			Refresh( msg );
		}

		private void OnMailRemovedMessage (MailRemovedMessage msg) {
			Refresh( msg );
		}

		private void Refresh (AbstractMailMessage msg) {
			if (msg.UserHasMails) {
				// Always hides the bulletin first and, if mail remains, shows it again with the
				// current mail count.
				_bus.Publish(new HideBulletinMessage(this, BulletinType.NewMail, this, true));
				_bus.Publish(new ShowBulletinMessage(this, BulletinType.NewMail, this, msg.Mails.Count()));
			} else {
				_bus.Publish(new HideBulletinMessage(this, BulletinType.NewMail, this, true));
			}
		}

		private void OnNearMailboxMessage(NearMailboxMessage msg) {
			_nearMailbox = msg.Near;
		}
	}
}
