/*
 * Backend notification for a friend gift. After the base processing, it takes the close callback,
 * title and content from the stored data, hides the buttons, and calls RefreshSlots.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Notifications.Commands;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    public class FriendGiftNotification : BackendNotification<FriendGiftNotificationData>
    {
        public Text ContentLabel;

        public Text TitleLabel;

        public SwipeListConfig CardViewConfig;


        protected override void ProcessData(FriendGiftNotificationData data)
        {
            base.ProcessData(data);
            this._onClose = base._data.OnClose;
            this.TitleLabel.text = this._data.Title;
            this.ContentLabel.text = this._data.Content;
            base.HideButtons();
            this.RefreshSlots();
        }
        void RefreshSlots()
        {
        }


        /// <summary>
        /// This override has an empty body and does not call the base, so the base SetFetched
        /// behaviour does not run for this notification.
        /// </summary>
        protected override void SetFetched()
        {
        }
    }
}
