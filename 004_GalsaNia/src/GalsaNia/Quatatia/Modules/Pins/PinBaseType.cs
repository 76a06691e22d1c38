/*
 * Pin base kinds with implicit values running from 0 (Info) to 7 (UpdateableInfo) in declaration
 * order.
 */
namespace GalsaNia.Quatatia.Modules.Pins
{
    public enum PinBaseType
    {
        Info,
        Notification,
        Bubble,
        Speech,
        Text,
        Progress,
        Price,
        UpdateableInfo
    }
}
