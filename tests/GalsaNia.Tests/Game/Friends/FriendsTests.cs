using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Tests.Game;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Friends
{
    /// <summary>
    /// The friend list, invites and visits through the FriendsManager, against the server's
    /// friends.json: Tester_B is the player's friend, Tester_C has invited the player, Tester_D
    /// knows no one.
    /// </summary>
    [Collection("UnityHost")]
    public class FriendsTests : GameRun
    {
        private int _started;

        private IFriendsManager Friends
        {
            get { return ServiceLocator.Instance.GetService<IFriendsManager>(); }
        }

        [Fact]
        public void The_friend_list_arrives_at_start_with_each_relations_state_and_level()
        {
            Start();

            Assert.Equal(2, Friends.CurrentFriendCount);
            Assert.Equal(FriendState.Accepted, Friend("Tester_B").State);
            Assert.Equal(2, Friend("Tester_B").FriendLevel);
            Assert.Equal(FriendState.FriendInvited, Friend("Tester_C").State);
        }

        [Fact]
        public void An_invite_by_name_is_kept_by_the_server_and_lists_the_user_as_invited()
        {
            Start();

            Friends.Invites.CreateInvite("Tester_D");
            Assert.True(RunUntil(() => Of<FriendInvitedMessage>().Any()));
            Assert.Empty(Since<ShowPopupMessage>());

            Friends.RefreshFriends();
            Assert.True(RunUntil(() => Since<FriendsChangedMessage>().Any()));
            Assert.Equal(FriendState.UserInvited, Friend("Tester_D").State);
        }

        /// <summary>A refused invite names its reason; only an unknown name offers the invite dialog again.</summary>
        [Theory]
        [InlineData("Nobody", "friend_invite_view_model_unknown_user", true)]
        [InlineData("Tester_B", "friend_invite_view_model_friendship_list", false)]
        [InlineData("Tester_C", "friend_invite_view_model_already_in_list", false)]
        public void A_refused_invite_shows_why(string name, string content, bool okInvitesAgain)
        {
            Start();

            Friends.Invites.CreateInvite(name);
            Assert.True(RunUntil(() => Of<FriendInvitedMessage>().Any()));

            var popup = Since<ShowPopupMessage>().Single();
            Assert.Equal(content, ((StandardNotificationData)popup.Data).Content);
            Popups.Click(0);
            Assert.Equal(okInvitesAgain, Since<ShowPopupMessage>().Any(p => p.PopupType == typeof(FriendInviteNotification)));
        }

        [Fact]
        public void Accepting_an_invite_makes_the_inviter_a_friend()
        {
            Start();

            Friends.Invites.AcceptInvite(Friend("Tester_C"));
            Popups.Click(0);
            Assert.True(RunUntil(() => Since<FriendInvitesReceivedMessage>().Any()));

            Assert.All(Relation("Tester_C")["friends"], side => Assert.Equal("Accepted", (string)side["state"]));
            Friends.RefreshFriends();
            Assert.True(RunUntil(() => Since<FriendsChangedMessage>().Any()));
            Assert.Equal(FriendState.Accepted, Friend("Tester_C").State);
        }

        [Fact]
        public void Accepting_an_invite_the_inviter_took_back_shows_that_it_was_returned()
        {
            Start();
            var invite = Friend("Tester_C");
            Relation("Tester_C")["friends"][0]["state"] = "Deleted";

            Friends.Invites.AcceptInvite(invite);
            Popups.Click(0);
            Assert.True(RunUntil(() => Since<ShowPopupMessage>().Count() == 2));

            Assert.Equal("friends_invite_returned_text", ((StandardNotificationData)Since<ShowPopupMessage>().Last().Data).Content);
        }

        [Fact]
        public void Visiting_a_friend_loads_their_park_and_going_back_reloads_the_own_one()
        {
            Start();
            var instances = ServiceLocator.Instance.GetService<IInstanceManager>();

            Friends.Visits.VisitFriend(Friend("Tester_B"));
            Assert.True(RunUntil(() => Of<ParkSwitchedMessage>().Any()));
            Assert.Equal(InstanceType.Friend, instances.Current.Type);
            Assert.Equal("5a0000000000000000000102", instances.Current.ParkManager.ParkData.Id.Value);

            // The friend's 2 employees give 2 jobs at the park's one decoration; a tap on it does them.
            var visit = Friends.Visits.GetVisitingFriend();
            Assert.Equal(2, visit.TotalJobs);
            ContextMenus.Tap.On(instances.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.DECORATIONS).Single());
            Assert.Equal(2, visit.JobsDone);

            visit.GoBack();
            Assert.True(RunUntil(() => Of<ParkSwitchedMessage>().Count() == 2 && Of<Navigate>().Any()));
            Assert.True(instances.IsMain);
            Assert.Null(instances.Friend);
            Assert.Equal(typeof(FriendsWindow), Of<Navigate>().Single().ScreenType);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "fetchCollectedPoints")));
            Assert.Equal(2, (int)_host.Server.ExecutedCommands.Last(c => (string)c["command_name"] == "fetchCollectedPoints")["amount"]);
            // The friend thanks with a gift, which the next park simulation brings.
            Assert.True(RunUntil(() => Since<ShowPopupMessage>().Any(p => p.Data is FriendGiftReceivedNotificationData)));
            Assert.Equal("Tester_B", ((FriendGiftReceivedNotificationData)Since<ShowPopupMessage>().Last(p => p.Data is FriendGiftReceivedNotificationData).Data).Gifts.Single().Username);

            // The friends window that going back opened visits the friend again from its slot's details.
            FriendViewModel slot = null;
            Assert.True(RunUntil(() => (slot = WindowViews.Shown<FriendsWindow>().GetComponentsInChildren<FriendViewModel>()
                .FirstOrDefault(vm => vm.FriendSlot.Friend != null && vm.FriendSlot.Friend.Name == "Tester_B")) != null));
            slot.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            WindowViews.Click(WindowViews.Shown<FriendsWindow>(), "Details/Infos/FriendLevel/VisitFriendButton");
            Assert.Equal(2, Of<SwitchToFriendParkMessage>().Count());
            Assert.True(RunUntil(() => instances.Current.Type == InstanceType.Friend));
            Assert.Null(WindowViews.Shown<FriendsWindow>());
        }

        private void Start()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            _started = _published.Count;
        }

        /// <summary>The messages published since the game started.</summary>
        private IEnumerable<T> Since<T>()
        {
            return _published.Skip(_started).OfType<T>();
        }

        /// <summary>The friend of that name in the last friend list the game received.</summary>
        private IFriend Friend(string name)
        {
            return Of<FriendsChangedMessage>().Last().Friends.Single(f => f.Name == name);
        }

        /// <summary>The server's relation between the player (the account the game registered) and the named user.</summary>
        private JObject Relation(string name)
        {
            var accounts = _host.Server.Data["users"]["accounts"];
            string player = (string)accounts.Last()["user_id"];
            string other = (string)accounts.Single(a => (string)a["username"] == name)["user_id"];
            return _host.Server.Data["friends"]["relations"].Children<JObject>().Single(r =>
                r["friends"].Any(side => (string)side["user_id"] == player) && r["friends"].Any(side => (string)side["user_id"] == other));
        }
    }
}
