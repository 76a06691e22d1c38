/*
 * Notification data that shows a trade's offered and requested tradables, with a subtitle for each
 * side. Title, content and popup flags can be set by the caller. Priority is fixed at normal, and
 * the window mode is fixed to show an overlay.
 */
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Trade
{
    public class TradeNotificationData<TTradable> : INotificationData where TTradable : ITradable
    {
        public TradeNotificationData()
        {
        }

        public string Title
        {
            get;
            set;
        }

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

        public TTradable Offer { get; set; }
        public TTradable Request { get; set; }
        public string LeftSubTitle { get; set; }
        public string RightSubTitle { get; set; }

        public PopupFlag PopupFlags
        {
            get;
            set;
        }
        public WindowMode WindowMode
        {
            get
            {
                return WindowMode.ShowOverlay;
            }
        }
    }
}
