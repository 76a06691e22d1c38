/*
 * PRIORITY_ERROR = 100 outranks 3, 2 and 1; the default value 0 matches no member.
 */
namespace GalsaNia.Quatatia.Modules.Notifications
{
    public enum PopupPriority
    {
        PRIORITY_ERROR = 100,
        PRIORITY_HIGHEST = 3,
        PRIORITY_HIGH = 2,
        PRIORITY_NORMAL = 1
    }
}
