/*
 * Groups friend features. Invites, visits and messages sit on separate sub-managers, and
 * FriendsInfo holds the user's friend data. The manager itself offers a refresh call, the current
 * friend count and whether slots remain.
 */
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Friends.ManagerHelper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.User;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Friends
{
    public interface IFriendsManager
    {
        IUserFriendsInfo FriendsInfo { get; }
        IFriendInviteManager Invites { get; }
        IFriendVisitManager Visits { get; }
        IFriendMessagesManager Messages { get; }
        void RefreshFriends();

        int CurrentFriendCount { get; }
        bool HasFriendSlotsLeft { get; }
    }
}
