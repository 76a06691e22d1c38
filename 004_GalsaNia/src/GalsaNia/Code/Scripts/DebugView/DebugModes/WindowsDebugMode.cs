/*
 * Read-only view of the UI state. It shows the active popup and the queued popup types from the
 * scene's PopupManager, and lists every BaseWindow under the Navigator, with active ones in bold
 * italic. Both objects are looked up once in Show, and a section is skipped when its object is
 * missing. A button also publishes a Navigate message that shows the premium shop window as an
 * overlay with the balance and premium displays.
 */
using System;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Payment.Premium;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes {
    public class WindowsDebugMode : AbstractDebugMode {
        PopupManager _popups;
        Navigator _navigator;

        public override string Description {
            get { return "Shows the current Windows/Popups in queue"; }
        }

        public override string Name {
            get { return "Windows"; }
        }

        public override int Priority {
            get { return 98; }
        }

        /// <summary>
        /// References are cached only here, so managers created after the mode is shown appear only
        /// after the next Show.
        /// </summary>
        public override void Show() {
            base.Show();
            _popups = GameObject.FindObjectOfType<PopupManager>();
            _navigator = GameObject.FindObjectOfType<Navigator>();
        }

        public override void Hide() {
            base.Hide();
        }

        public override void PrintStaticContent() {
            if (GUILayout.Button("Test PremiumShop", DebugView.BUTTON_STYLE)) {
                // The window mode flags are combined bitwise, so the overlay, balance and premium
                // displays are all requested at once.
                ServiceLocator.Instance.GetService<IMessageBus>()
                    .Publish(new Navigate(this, typeof(PremiumShopWindow), NavigateAction.Show,
                        WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowPremium, null));
            }
        }

        public override void PrintScrollViewContent() {
            if (_popups != null) {
                GUILayout.Label("----------Popups----------", DebugView.LABEL_STYLE);
                GUILayout.Label("Active", DebugView.LABEL_STYLE);
                // Shows "-" when no popup is active.
                if (_popups.ActivePopup != null) {
                    GUILayout.Label(_popups.ActivePopup.Type.ToString(), DebugView.LABEL_STYLE);
                } else {
                    GUILayout.Label("-", DebugView.LABEL_STYLE);
                }
                GUILayout.Label("Queue", DebugView.LABEL_STYLE);
                foreach (var popup in _popups.PopupQueue) {
                    GUILayout.Label(popup.Type.ToString(), DebugView.LABEL_STYLE);
                }
            }

            if (_navigator != null) {
                GUILayout.Label("------------Windows-----------", DebugView.LABEL_STYLE);
                // Passing true includes inactive windows, so hidden windows are listed too, in
                // plain style.
                var windows = _navigator.GetComponentsInChildren<BaseWindow>(true);
                // GUIStyle is a class, so lStyle is the shared LABEL_STYLE itself. Changing its
                // fontStyle affects every label drawn with it, which is why the original value is
                // saved here.
                var lStyle = DebugView.LABEL_STYLE;
                var originalFontStyle = DebugView.LABEL_STYLE.fontStyle;
                foreach (var window in windows) {
                    if (window.gameObject.activeSelf) {
                        lStyle.fontStyle = FontStyle.BoldAndItalic;
                    } else {
                        lStyle.fontStyle = FontStyle.Normal;
                    }
                    GUILayout.Label(window.GetType().Name, lStyle);
                    // Restoring after each label keeps the bold italic from spreading to other
                    // labels drawn with the shared style.
                    lStyle.fontStyle = originalFontStyle;
                }
            }
        }
    }
}
