/*
 * Settings for the error popup: title, content, icon name, close callback and image sizing. It
 * uses error priority, shows as an overlay and has fixed popup flags.
 */
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Error
{
    public class ErrorNotificationData : INotificationData
    {
        /// <summary>
        /// Non-empty by default, so ErrorNotification shows an icon unless this is set to null or
        /// empty.
        /// </summary>
        private string _icon = "fehlt";

        public string Title { get; set; }
        public string Content { get; set; }
        public PopupPriority Priority { get { return PopupPriority.PRIORITY_ERROR; } }
        public NotificationDelegate OnClose { get; set; }
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }
        public int FixedImageHeight { get; set; }
        public float FixedImageAspect { get; set; }
        public WindowMode WindowMode { get { return WindowMode.ShowOverlay; } }
        public PopupFlag PopupFlags { get { return PopupFlag.HideEveryWhere | PopupFlag.ForeignPark | PopupFlag.LoadingScreen; } }
    }
}
