/*
 * A void parameterless callback type used by the last SetNotificationFetched overload.
 */
namespace GalsaNia.Quatatia.Modules.Notifications
{
    public delegate void NotificationFetchedHandler();
}
