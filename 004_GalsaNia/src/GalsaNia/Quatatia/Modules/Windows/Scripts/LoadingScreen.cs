/*
 * Reacts only to the message bus: Awake subscribes both handlers once, and from then on each
 * message switches the Screen object on or off rather than this component's own object.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Windows.Scripts
{
    /// <summary>
    /// The loading screen: shown on ShowLoadingScreenMessage, hidden on HideLoadingScreenMessage,
    /// after which LoadingScreenHiddenMessage tells that it is gone.
    /// </summary>
    public class LoadingScreen : MonoBehaviour
    {
        /// <summary>
        /// Has to be assigned before the first show or hide message arrives, as both handlers use
        /// it without a null check.
        /// </summary>
        public GameObject Screen;

        private IMessageBus _bus;

        private void Awake()
        {
            _bus = ServiceLocator.Instance.GetService<IMessageBus>();
            _bus.Subscribe<ShowLoadingScreenMessage>(OnShowLoadingScreen);
            _bus.Subscribe<HideLoadingScreenMessage>(OnHideLoadingScreen);
        }

        private void OnShowLoadingScreen(ShowLoadingScreenMessage msg)
        {
            Screen.SetActive(true);
        }

        private void OnHideLoadingScreen(HideLoadingScreenMessage msg)
        {
            Screen.SetActive(false);
            // Sent after the deactivation, and on every hide message, even when the screen was
            // already hidden.
            _bus.Publish(new LoadingScreenHiddenMessage(this));
        }
    }
}
