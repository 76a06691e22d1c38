/*
 * Slot states Filled, Open and Closed; Filled is 0 and so the default.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    public enum FriendSlotState
    {
        Filled,
        Open,
        Closed,
    }
}
