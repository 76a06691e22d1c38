/*
 * Full-screen camera overlay for taking a screenshot. A show message makes it record each listed
 * UI element's active state, hide those elements, activate the overlay and keep the message's
 * receiver. The button handler TakeScreenshot captures through the attached ScreenshotUtil and
 * starts the shutter animation. ShutterComplete tells the receiver that the effects are done and
 * restores everything through Hide.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Social.Messages;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Social.Scripts {
    [RequireComponent(typeof(ScreenshotUtil))]
    [RequireComponent(typeof(Animator))]
    public class ScreenShotOverlay : MonoBehaviour
    {
        /// <summary>
        /// Set only while the overlay is shown; Hide clears it, so a capture after hiding reaches
        /// no receiver.
        /// </summary>
        private IScreenshotReciver _receiver;

        public GameObject Overlay;
        public GameObject[] HideUIElements;
        private Dictionary<GameObject, bool> _hiddenElements; 

        public void Awake()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<ChangeScreenshotOverlayStateMessage>(OnChangeOverlayState);
        }

        /// <summary>
        /// Button Click Event on ScreenShotOverlay. Triggers ScreenshotUtil.TakeScreenshot
        /// </summary>
        public void TakeScreenshot() {
            if (_receiver != null)
            {
                GetComponent<ScreenshotUtil>().TakeScreenshot(_receiver);
            }
            // The shutter animation runs even without a receiver, so the visual effect plays
            // either way.
            GetComponent<Animator>().SetBool("Photo", true);
        }

        public void ShutterComplete()
        {
            GetComponent<Animator>().SetBool("Photo", false);

            if (_receiver != null)
            {
                _receiver.ScreenshotVisualEffectsDone();
            }
            Hide();
        }

        public void Hide()
        {
            if (_hiddenElements != null)
            {
                foreach (var key in _hiddenElements)
                {
                    // Each element returns to the active state it had before the overlay showed,
                    // not simply to active.
                    key.Key.SetActive(key.Value);
                }
                _hiddenElements.Clear();
                _hiddenElements = null;
            }
            Overlay.gameObject.SetActive(false);
            _receiver = null;
        }

        private void OnChangeOverlayState(ChangeScreenshotOverlayStateMessage obj)
        {
            switch (obj.State)
            {
                case OverlayState.hide: Hide(); break;
                case OverlayState.show:
                    // Each show starts a fresh dictionary; Add throws if HideUIElements lists the
                    // same object twice.
                    _hiddenElements = new Dictionary<GameObject, bool>();
                    foreach (var key in HideUIElements)
                    {
                        _hiddenElements.Add(key, key.activeSelf);
                        key.SetActive(false);
                    }
                    Overlay.gameObject.SetActive(true);
                    _receiver = obj.Receiver;
                    break;
            }
            
        }
    }
}
