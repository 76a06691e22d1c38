/*
 * Data for DiscardProductNotification: title, content, the product to discard and the OnConfirmed
 * callback. Priority is fixed at normal and the window always shows as an overlay.
 */
using GalsaNia.Quatatia.Input;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class DiscardProductNotificationData : INotificationData
    {
        public DiscardProductNotificationData()
        {
        }

        #region INotificationData implementation
        public string Content
        {
            get;
            set;
        }

        public PopupPriority Priority
        {
            get
            {
                return PopupPriority.PRIORITY_NORMAL;
            }
        }

        public PopupFlag PopupFlags
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Its template and count feed the popup's product display and amount pager.
        /// </summary>
        public IUserProduct Product
        {
            get;
            set;
        }

        /// <summary>
        /// Called by DiscardProductNotification.OnConfirm with the notification itself; may be left
        /// null.
        /// </summary>
        public NotificationDelegate OnConfirmed
        {
            get;
            set;
        }

        public WindowMode WindowMode
        {
            get { return WindowMode.ShowOverlay; }
        }
        #endregion
    }
}
