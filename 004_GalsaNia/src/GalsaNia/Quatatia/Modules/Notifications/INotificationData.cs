/*
 * Read-only popup content: title, content text, priority, PopupFlag flags and window mode.
 */
namespace GalsaNia.Quatatia.Modules.Notifications
{
    public interface INotificationData
    {
        string Title { get; }

        string Content { get; }

        PopupPriority Priority { get; }

        PopupFlag PopupFlags { get; }

        WindowMode WindowMode { get; }
    }
}
