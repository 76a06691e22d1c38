/*
 * Sort keys for actions, valued 0 to 3 in declaration order.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    public enum ActionSortValue
    {
        Follower,
        Products,
        Balance,
        Xp
    }
}
