using System.Collections;
using GalsaNia.Quatatia.Modules.Navigator.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Windows
{
    /// <summary>
    /// Base of the full screens the Navigator shows. Enabling announces the window as open and
    /// fades it in over 0.25 s when the Navigator asked for animation; disabling announces it as closed, so
    /// the announcements stay paired even when a freshly instantiated window is deactivated at
    /// once. Closing asks the Navigator to close it.
    /// </summary>
    public class BaseWindow : ViewModelBehavior
    {
        /// <summary>
        /// Set by the Navigator before the window is activated; with animation the Navigator
        /// starts the window's CanvasGroup at alpha 0 and the window fades itself in.
        /// </summary>
        public bool Animate { get; set; }

        protected override void Init()
        {
            base.Init();

            _bus.Publish(new WindowOpenedMessage(this, GetType()));

            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                if (Animate && gameObject.activeInHierarchy)
                {
                    StartCoroutine(FadeIn(canvasGroup));
                }
                else
                {
                    canvasGroup.alpha = 1;
                }
            }
        }

        private IEnumerator FadeIn(CanvasGroup canvasGroup)
        {
            float elapsed = 0;
            float start = canvasGroup.alpha;
            while (elapsed < 0.25f)
            {
                elapsed += Time.deltaTime;
                canvasGroup.alpha = Mathf.Lerp(start, 1, elapsed / 0.25f);
                yield return null;
            }
            canvasGroup.alpha = 1;
        }

        protected override void DeInit()
        {
            base.DeInit();

            _bus.Publish(new WindowClosedMessage(this, GetType()));
        }

        /// <summary>
        /// Handler of the window's close button; windows add their closing sound on top.
        /// </summary>
        public virtual void OnCloseClicked()
        {
            OnClosed();
        }

        /// <summary>
        /// Asks the Navigator to close this window; it deactivates the window and announces the
        /// close.
        /// </summary>
        public virtual void OnClosed()
        {
            _bus.Publish(new Navigate(this, GetType(), NavigateAction.Close));
        }
    }
}
