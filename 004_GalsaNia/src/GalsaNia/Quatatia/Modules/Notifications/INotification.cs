/*
 * A popup notification owned by a settable PopupManager, with data passed through SetData and
 * GetData. It has open, close, cleanup, button and animation speed-up calls.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public interface INotification
    {
        PopupManager Manager { get; set; }

        void SetData(INotificationData data);

        INotificationData GetData();

        void Close();

        void CleanUp();
        void CleanUpButtons();
        void Open();
        void SpeedUpAnimations();

        void AddButtons(IEnumerable<NotificationButton> buttons);
    }
}
