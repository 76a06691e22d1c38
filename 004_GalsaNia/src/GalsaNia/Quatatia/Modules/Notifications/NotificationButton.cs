/*
 * Popup buttons, plus the configuration that groups them with a popup type and its data. Register
 * binds a NotificationButton to a Unity Button: it adds a click listener and writes the label into
 * the first child Text. The first click closes the owning notification and then calls the handler;
 * later clicks are ignored. Deregister removes the listener. Handlers and Show*Message types pass
 * NotificationConfig around, and NotificationConfigBuilder builds a single-confirmation popup with
 * prices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class NotificationButton
    {
        public delegate void NotificationDelegate(INotification notification);

        /// <summary>
        /// Must be set before the first click, since the click path calls Close on it.
        /// </summary>
        public INotification Notification;

        public NotificationDelegate _onClick { get; private set; }
        public NotificationButtonType Type { get; private set; }
        protected Button _button;
        private string _label;
        /// <summary>
        /// Never reset, so each button instance reacts to only one click.
        /// </summary>
        private bool _clicked;
        private UnityAction _clickAction;

        public NotificationButton(string label, NotificationDelegate handler = null, NotificationButtonType type = NotificationButtonType.Blue)
        {
            _onClick = handler;
            _label = label;
            _clicked = false;
            Type = type;
        }

        /// <summary>
        /// Close is called before the handler runs, so the handler receives a notification that has
        /// already been asked to close.
        /// </summary>
        public void OnUIButtonClicked(GameObject go)
        {
            if (!_clicked)
            {
                Notification.Close();
                OnClickHandler();
                _clicked = true;
            }
        }

        /// <summary>
        /// PriceNotificationButton overrides this to pass its price to its own delegate.
        /// </summary>
        protected virtual void OnClickHandler()
        {
            if (_onClick != null)
            {
                _onClick(Notification);
            }
        }

        /// <summary>
        /// If the button has no child Text, the label is simply not shown.
        /// </summary>
        public virtual void Register(Button button)
        {
            _button = button;

            _clickAction = () => { OnUIButtonClicked(_button.gameObject); };
            _button.onClick.AddListener(_clickAction);

            Text text = _button.gameObject.GetComponentInChildren<Text>();

            if (text != null)
            {
                text.text = _label;
            }
        }

        private void OnAnimationDone()
        {
            OnClickHandler();
            Notification.Close();
        }

        public void Deregister()
        {
            // The first check uses Unity's object truth test, so a destroyed button is skipped;
            // calling Deregister before Register does nothing.
            if (_button && _button.gameObject != null && _clickAction != null)
            {
                _button.onClick.RemoveListener(_clickAction);
            }
        }

        /// <summary>
        /// Show and Hide do nothing until Register has supplied a button.
        /// </summary>
        public void Show()
        {
            if (_button != null)
            {
                _button.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            if (_button != null)
            {
                _button.gameObject.SetActive(false);
            }
        }
    }

    public class NotificationConfig
    {
        public Type Type;
        public IEnumerable<NotificationButton> Buttons;
        public INotificationData Data;

        /// <summary>
        /// Ranked above the single-button constructor, so a config built with null buttons (no
        /// buttons at all) binds here.
        /// </summary>
        [OverloadResolutionPriority(1)]
        public NotificationConfig(Type type, IEnumerable<NotificationButton> buttons, INotificationData data)
        {
            Type = type;
            Buttons = buttons;
            Data = data;
        }

        /// <summary>
        /// Wraps the single button in a one-element array; a null button gives an array that holds
        /// null.
        /// </summary>
        public NotificationConfig(Type type, NotificationButton button, INotificationData data)
            : this(type, new NotificationButton[] { button }, data)
        {
        }

        public NotificationConfig(Type type, NotificationButton first, NotificationButton second, INotificationData data)
            : this(type, new NotificationButton[] { first, second }, data)
        {
        }
    }

    public static class NotificationConfigBuilder
    {
        /// <summary>
        /// confirmationText is a localization key, not display text. The popup gets one blue
        /// confirm button and normal priority.
        /// </summary>
        public static NotificationConfig CreatePopupNotificationConfig(string title, string content, NotificationButton.NotificationDelegate OnConfirmed, IEnumerable<Payment.IBasePrice> prices,
            string icon = null, NotificationDelegate OnClose = null, string confirmationText= "alert_button_yes")
        {
            return new NotificationConfig(typeof(StandardNotification),
                new NotificationButton[] { new NotificationButton(Services.Loca.Get(confirmationText),
                                                                    OnConfirmed,NotificationButtonType.Blue) },
                                            new StandardNotificationData() { Priority = PopupPriority.PRIORITY_NORMAL, Title = title, Content = content, Icon = icon, Prices = prices, OnClose = OnClose });
        }
    }
}
