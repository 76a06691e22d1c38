/*
 * Relation record: a settable MongoId _id beside a string Id, a VORelationInfo list, XP and a
 * creation time. Three queries take a friend's MongoId and return a FriendState or a help flag.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Friends
{
    public interface IRelation
    {
        MongoId _id { get; set; }

        string Id { get; }

        List<VORelationInfo> Friends { get; }

        int Xp { get; }

        EpochTime Created { get; }
        FriendState GetCurrentState(MongoId friendId);
        bool HelpedFriend(MongoId friendId);
        bool FriendHelped(MongoId friendId);
    }
}
