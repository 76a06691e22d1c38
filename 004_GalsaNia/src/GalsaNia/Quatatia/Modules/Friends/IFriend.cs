/*
 * Read-only view of a friend: id, name, avatar and invite strings, counts per age group, levels,
 * XP, a jobs total, a FriendState and a VORelation. Note alone has a setter. GetXpForLevel maps a
 * level number to an int XP value.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Friends
{
    public interface IFriend
    {
        string Id { get; }

        string Note { get; set; }

        string Name { get; }

        int Evolevel { get; }

        int FriendExtensions { get; }

        int ChildCount { get; }

        int TeenCount { get; }

        int AdultCount { get; }

        int OldCount { get; }

        FriendState State { get; }

        string AvatarId { get; }

        string InviteId { get; }

        int FriendLevel { get; }

        int GetXpForLevel(int level);

        int CurrentXp { get; }

        int JobsSum { get; }

        VORelation Relation { get; }

    }
}
