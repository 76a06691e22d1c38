/*
 * Two button colours, Blue = 0 as the default and Green = 1.
 */
namespace GalsaNia.Quatatia.Modules.Notifications
{
    public enum NotificationButtonType
    {
        Blue,
        Green
    }
}
