/*
 * Holds the values for one notification as plain settable properties behind INotificationData.
 * Nothing here checks or uses them, so the caller fills in only what the notification needs.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class StandardNotificationData : INotificationData
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string SubTitle { get; set; }
        public string Icon { get; set; }
        public PopupPriority Priority { get; set; }
        public IEnumerable<IBasePrice> Prices { get; set; }
        public string IconOverlay { get; set; }
        public int FixedImageHeight { get; set; }
        public float FixedImageAspect { get; set; }
        public List<PopupDisplayData> AdditionalData { get; set; }
        public NotificationDelegate OnClose { get; set; }
        /// <summary>
        /// This property has no setter and always returns ShowOverlay, so every instance of this
        /// class reports the same window mode.
        /// </summary>
        public WindowMode WindowMode { get { return WindowMode.ShowOverlay; } }

        public const string ICON_ERROR = "fehlt";

        public PopupFlag PopupFlags { get; set; }
    }
}
