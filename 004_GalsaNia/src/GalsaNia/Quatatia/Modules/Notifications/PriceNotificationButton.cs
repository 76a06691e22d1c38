/*
 * Button whose label is a price amount and whose click passes that price to its handler. Register
 * runs the base binding, replaces the empty label with the amount, and activates the child image
 * whose sprite matches the price's currency.
 */
using System;
using System.Linq;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class PriceNotificationButton : NotificationButton
    {
        public delegate void PriceNotificationDelegate(INotification notification, IPrice price);

        private IPrice _price;
        /// <summary>
        /// Separate from the base class's handler, which is always null here; OnClickHandler uses
        /// only this one.
        /// </summary>
        private PriceNotificationDelegate _onClick;

        public PriceNotificationButton(IPrice price, PriceNotificationDelegate handler = null)
            : base(string.Empty, null, NotificationButtonType.Blue)
        {
            _price = price;
            _onClick = handler;
        }

        public override void Register(Button button)
        {
            base.Register(button);
            
            Text text = button.gameObject.GetComponentInChildren<Text>();

            if (text != null)
            {
                text.text = _price.Amount + string.Empty;
            }

            // Includes inactive children, so a hidden currency icon can be found and switched on.
            var images = button.gameObject.GetComponentsInChildren<Image>(true);

            if (images.Count() == 0)
            {
                return;
            }

            // A currency other than Default or Premium keeps the empty name, so only an image
            // whose sprite name is empty would then be activated.
            var currency = string.Empty;
            switch (_price.Currency)
            {
                case Currency.Default:
                    currency = "icon_money";
                    break;
                case Currency.Premium:
                    currency = "icon_diamond";
                    break;
            }

            var image = images.ToList().FirstOrDefault(x => x.sprite.name == currency);

            if (image != null)
            {
                image.gameObject.SetActive(true);
            }
        }

        protected override void OnClickHandler()
        {
            if (_onClick != null)
            {
                _onClick(Notification, _price);
            }
        }
    }
}
