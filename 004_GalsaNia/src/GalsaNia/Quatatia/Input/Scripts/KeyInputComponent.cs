/*
 * Handles the Escape key. On each press it clicks the close button that sorts last under
 * LayerComparer. If there is no close button, and neither a popup nor a window under the navigator
 * is open, it publishes a high-priority popup that asks whether to quit. The popup manager and
 * navigator are looked up once in Awake, so both must already be in the scene when this component
 * wakes.
 */
using UnityEngine;
using System.Linq;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Scripts.UI;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Notifications.Messages;

namespace GalsaNia.Quatatia.Input.Scripts
{
    public class KeyInputComponent : MonoBehaviour
    {
		private PopupManager _popups;
		private Navigator _navigator;

		/// <summary>
		/// Update checks this flag first; Awake sets it to true and this class never clears it.
		/// </summary>
		private bool active;

		public void Awake()
		{
			_popups = FindObjectOfType<PopupManager>();
			_navigator = FindObjectOfType<Navigator>();
			active = true;
		}
			

        public void Update ()
        {
			if(!active) return;
			if (UnityEngine.Input.GetKeyDown(KeyCode.Escape)) 
			{
                var closeButtons = FindObjectsOfType<CloseButton>();
                // Sorts the close buttons by transform using LayerComparer, so LastOrDefault picks
                // the one the comparer ranks last, or null when none exist.
                var orderedByLayer = closeButtons.OrderBy(e => e.transform, new LayerComparer());
                var closeButton = orderedByLayer.LastOrDefault();
                if (closeButton != null)
                {
                    // Invokes the button's click listeners directly, so whatever that button does
                    // on click happens here; the object must also carry a ButtonWithGraphic.
                    closeButton.GetComponent<ButtonWithGraphic>().onClick.Invoke();
                }
                else if (_popups.ActivePopup == null && _navigator.GetComponentInChildren<BaseWindow>() == null)
                {
                    AskForClosingApp();
                }
            }
    	}

		public void AskForClosingApp()
		{
			var data = new StandardNotificationData
            {
                Title = Loca.Get("notification_close_app_title"),
                Content = Loca.Get("notification_close_app_content"),
                Icon = "verabschieden",
                Priority = PopupPriority.PRIORITY_HIGHEST
            };            
            
            // The only button configured here is Yes, and its callback calls Application.Quit.
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this,                        
                new NotificationConfig(typeof(StandardNotification),
                new NotificationButton[] {
                    new NotificationButton(Loca.Get("alert_button_yes"), delegate(INotification not) { Application.Quit(); }, NotificationButtonType.Blue),
                },
                data
            )));
		}
    }
}
