/*
 * Backend notification, internal to the assembly, for received friend gifts. After the base
 * processing, it keeps the typed data and copies the close callback, title, content and content
 * title into their labels. The ContentTitleLabel is filled only by this class, not by
 * FriendGiftNotification.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Notifications.Commands;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    class FriendGiftReceivedNotification : BackendNotification<FriendGiftReceivedNotificationData>
    {
        public Text ContentLabel;

        public Text ContentTitleLabel;

        public Text TitleLabel;

        public SwipeListConfig CardViewConfig;

        /// <summary>
        /// Holds the data last passed to ProcessData in its typed form, so ContentTitle can be
        /// read.
        /// </summary>
        private FriendGiftReceivedNotificationData _giftData;


        protected override void ProcessData(FriendGiftReceivedNotificationData data)
        {
            base.ProcessData(data);
            this._giftData = data;
            base._onClose = this._giftData.OnClose;
            this.TitleLabel.text = this._giftData.Title;
            this.ContentLabel.text = this._giftData.Content;
            this.ContentTitleLabel.text = this._giftData.ContentTitle;
        }
    }
}
