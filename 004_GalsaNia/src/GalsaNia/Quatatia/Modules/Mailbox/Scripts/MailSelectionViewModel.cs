/*
 * List entry for one mail: assigning Mail refreshes it, hiding the object when null and otherwise
 * setting the icon from the mail.
 */
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Mailbox.Scripts {
	public class MailSelectionViewModel : MonoBehaviour {

		public Image Icon;
		public Toggle Toggle;

		private IMail _mail;

	    public IMail Mail {
	        get { return _mail; }
	        set {
	            _mail = value;
	            Refresh();
	        }
	    }

	    private void Refresh () {
	        if (Mail == null) {
	            gameObject.SetActive( false );
	        } else {
	            gameObject.SetActive( true );
	            Icon.sprite = IconUtils.GetIcon( Mail.Icon );
	        }
	    }

	    public void Select () {
		    // Reaches MailboxWindow.MailSelected on a parent object by message name.
		    SendMessageUpwards("MailSelected", Mail);
	    }
	}
}
