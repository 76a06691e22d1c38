/*
 * Notification data for a tip popup. It carries a title, content, the tip and its flags, with a
 * fixed normal priority and an overlay window mode.
 */
using UnityEngine;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Tips.Scripts
{
    public class TipNotificationData : INotificationData
    {

        public string Title { get; set; }

        public string Content { get; set; }

        public ITip Tip { get; set; }

        public PopupPriority Priority
        {
            get { return PopupPriority.PRIORITY_NORMAL; }
        }

        public PopupFlag PopupFlags { get; set; }

        public WindowMode WindowMode
        {
            get { return WindowMode.ShowOverlay; }
        }
    }
}
