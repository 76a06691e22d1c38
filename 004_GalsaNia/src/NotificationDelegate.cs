/*
 * Callback signature that receives a single notification.
 */
using GalsaNia.Quatatia.Modules.Notifications;

public delegate void NotificationDelegate(INotification notification);
