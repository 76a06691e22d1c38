using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Tests.Game
{
    /// <summary>
    /// A popup as the PopupManager shows it, as far as a button's handler sees it: its data. The
    /// scene has no PopupManager, so tests click a ShowPopupMessage's buttons through this.
    /// </summary>
    public class ShownPopup : INotification
    {
        private INotificationData _data;

        public ShownPopup(INotificationData data)
        {
            _data = data;
        }

        public PopupManager Manager { get; set; }

        public void SetData(INotificationData data)
        {
            _data = data;
        }

        public INotificationData GetData()
        {
            return _data;
        }

        public void Close() { }

        public void CleanUp() { }

        public void CleanUpButtons() { }

        public void Open() { }

        public void SpeedUpAnimations() { }

        public void AddButtons(IEnumerable<NotificationButton> buttons) { }
    }
}
