/*
 * Non-generic notification base, fixing the data type to INotificationData.
 */
using GalsaNia.Quatatia.Modules.Notifications;

public abstract class AbstractNotification : AbstractNotification<INotificationData>
{

}
