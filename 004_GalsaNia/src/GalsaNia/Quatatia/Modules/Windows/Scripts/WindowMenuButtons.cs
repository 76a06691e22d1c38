/*
 * Button handlers that each publish a Navigate message on the message bus to show one window as an
 * overlay, all with the same trailing arguments. At Awake, the button set as ActiveButton is made
 * non-interactive.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Credits;
using GalsaNia.Quatatia.Modules.Settings.Scripts;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Modules.Tips.Scripts;
using GalsaNia.Quatatia.Modules.Windows;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Windows.Scripts {        
        
    public class WindowMenuButtons : ViewModelBehavior
    {
        public Button ActiveButton;

        void Awake()
        {
            ActiveButton.interactable = false;
        }

        public void ShowSettings()
        {
            // The message bus is fetched from ServiceLocator on every click rather than cached, so
            // the service must be registered by the time a button is pressed.
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(SettingsWindow), NavigateAction.Show, WindowMode.ShowOverlay, null, true, false));
        }

        public void ShowCredits()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(CreditsWindow), NavigateAction.Show, WindowMode.ShowOverlay, null, true, false));
        }

        public void ShowTips()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(TipWindow), NavigateAction.Show, WindowMode.ShowOverlay, null, true, false));
        }

        public void ShowTaskWindow()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(TaskWindow), NavigateAction.Show, WindowMode.ShowOverlay, null, true, false));
        }
    }
}
