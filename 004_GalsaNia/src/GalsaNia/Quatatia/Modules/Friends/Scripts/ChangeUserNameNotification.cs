using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using UnityEngine;
using UnityEngine.UI;

using IFriendsManager = GalsaNia.Quatatia.Modules.Friends.IFriendsManager;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{

	/// <summary>
	/// Popup with a text input, used for changing the user name.
	/// </summary>
	public class ChangeUserNameNotification : AbstractNotification<Quatatia.Modules.Notifications.StandardNotificationData>
	{
	    public Text Title;
        public Text InputLabel;
	    public Text Content;
        public InputField Input;

	    /// <summary>
	    /// Sets the close callback before the input check runs.
	    /// </summary>
	    protected override void ProcessData(Quatatia.Modules.Notifications.StandardNotificationData data)
	    {

            this.Title.text = data.Title;
            this.Content.text = data.Content;

	        // The close handler comes from the data, so each popup shows its own callback.
	        base._onClose = data.OnClose;
	        OnInputChanged();
        }

        /// <summary>
        /// The confirm button takes the name only once one is typed.
        /// </summary>
        public void OnInputChanged()
	    {
            foreach (var button in ButtonGroup.GetComponentsInChildren<Button>())
            {
                button.interactable = Input.text.Trim().Length > 0;
            }
	    }

        /// <summary>
        /// The manager adds the buttons after ProcessData, so the confirm is checked again once they are there.
        /// </summary>
        public override void Open()
        {
            base.Open();
            OnInputChanged();
        }
	}
}
