/*
 * Scene mailbox that registers itself with the mailbox manager on Init and opens the mailbox
 * window when it or its pin is clicked. Entering its trigger shows a pin with the mail count and
 * reports the player as near, but only when mail exists. Leaving always reports not near. The pin
 * is hidden once a removal leaves no mail.
 */
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Mailbox.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Pins.Scripts;
using UnityEngine;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Mailbox.Scripts {
	public class Mailbox : PinProvider, IClickableSceneObject, IPlayerTriggerHandler {

		private IMailboxManager _mailManager;
		
		private IDialogueManager _dialogueManager;
		
		protected readonly PinConfig MAIL_PIN = new PinConfig( "mail_pin", PinBaseType.Info , float.PositiveInfinity) {
			IconName = "mail",
		};

		protected readonly PinConfig NO_MAIL_PIN = new PinConfig( "no_mail_pin", PinBaseType.Info , float.PositiveInfinity) {
			IconName = "mail",
		};

		protected override void Init () {
			base.Init();
		    _messageBus.Subscribe<MailRemovedMessage>( OnMailRemovedMessage);
		    _mailManager = ServiceLocator.Instance.GetService<IMailboxManager>();
		    _dialogueManager = ServiceLocator.Instance.GetService <IDialogueManager>();
		    // Assigned after the manager is fetched; the setter publishes MailInitMessage so
		    // listeners pick up the current mails.
		    _mailManager.MailBox = this;
		}

		public void OnClicked( Vector3 point, Vector3 normal ) {
				OpenMailBox();
		}

		public override float GetOffsetX () {
			return 0;
		}

		public override float GetOffsetY () {
			return 120;
		}

		public override void PinClicked (PinConfig config) {
			OpenMailBox();
			// Clears the pin's new-mail count after the window or the no-mail dialogue starts.
			MAIL_PIN.NewIndicatorAmount = 0;
		}

		private void OpenMailBox () {
			// The window only opens in the main park when there is mail; otherwise a no-mail
			// dialogue plays.
			if (_mailManager.UserHasMails && _instanceManager.Current.Type == InstanceType.Main) {
			    _messageBus.Publish( new Navigate( this, typeof( MailboxWindow ), NavigateAction.Show ) );
			} else {
			    _dialogueManager.StartDialogue( gameObject.GetComponent <IDialogueSpeaker>(), "no_mail_feedback", DialogueType.Farewell );
			}
		}

	    public void OnPlayerEnterTrigger() {
		    if (_mailManager.UserHasMails) {
			    // The indicator shows the total number of mails held.
			    MAIL_PIN.NewIndicatorAmount = _mailManager.GetMails().Count();
			    ShowPin(MAIL_PIN);
			   _messageBus.Publish(new NearMailboxMessage(this, true));
		    }
	    }

	    /// <summary>
	    /// The pin is hidden when mail exists, matching enter; leaving always reports, so the near
	    /// flag is cleared even if the last mail went while inside.
	    /// </summary>
	    public void OnPlayerExitTrigger() {
		    if (_mailManager.UserHasMails) {
				HidePin(MAIL_PIN);
		    }
		    _messageBus.Publish(new NearMailboxMessage(this, false));
	    }

	    private void OnMailRemovedMessage (MailRemovedMessage msg) {
	        // Hides the pin only when the removal emptied the mailbox.
	        if ( ! msg.UserHasMails ) {
	            HidePin( MAIL_PIN );
	        }
	    }

	}
}
