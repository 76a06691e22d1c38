/*
 * Two message boxes with explicit values: Inbox is 0 and Outbox is 1.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    public enum MessageBoxType
    {
        Inbox = 0,
        Outbox = 1,
    }
}
