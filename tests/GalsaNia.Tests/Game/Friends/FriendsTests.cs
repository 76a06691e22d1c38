using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Error;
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
    /// The friends window, opened from the menu (a new account first names itself there), against
    /// the server's friends.json: Tester_B is the player's friend, Tester_C has invited the player,
    /// Tester_D knows no one.
    /// </summary>
    [Collection("UnityHost")]
    public class FriendsTests : GameRun
    {
        private int _started;
        private FriendsWindow _window;

        [Fact]
        public void The_friend_list_shows_each_relations_state_and_level()
        {
            Open();

            Assert.Equal(FriendState.Accepted, Slot("Tester_B").FriendSlot.Friend.State);
            Assert.Equal(2, Slot("Tester_B").FriendSlot.Friend.FriendLevel);
            Assert.Equal(FriendState.FriendInvited, Slot("Tester_C").FriendSlot.Friend.State);
        }

        [Fact]
        public void An_invite_by_name_is_kept_by_the_server_and_lists_the_user_as_invited()
        {
            Open();

            Invite("Tester_D");

            Assert.Empty(Since<ShowPopupMessage>());
            Assert.True(RunUntil(() => Slot("Tester_D") != null));
            Assert.Equal(FriendState.UserInvited, Slot("Tester_D").FriendSlot.Friend.State);
        }

        /// <summary>A refused invite names its reason; only an unknown name offers the invite dialog again.</summary>
        [Theory]
        [InlineData("Nobody", "friend_invite_view_model_unknown_user", true)]
        [InlineData("Tester_B", "friend_invite_view_model_friendship_list", false)]
        public void A_refused_invite_shows_why(string name, string content, bool okInvitesAgain)
        {
            Open();

            Invite(name);

            var popup = Since<ShowPopupMessage>().Single();
            Assert.Equal(content, ((StandardNotificationData)popup.Data).Content);
            Press(0);
            Assert.Equal(okInvitesAgain, Since<ShowPopupMessage>().Any(p => p.PopupType == typeof(FriendInviteNotification)));
        }

        [Fact]
        public void Accepting_an_invite_makes_the_inviter_a_friend()
        {
            Open();

            Slot("Tester_C").AcceptButton.onClick.Invoke();
            Press(0);

            Assert.True(RunUntil(() => Since<FriendInvitesReceivedMessage>().Any()));
            Assert.All(Relation("Tester_C")["friends"], side => Assert.Equal("Accepted", (string)side["state"]));
            Assert.True(RunUntil(() => Slot("Tester_C").FriendSlot.Friend.State == FriendState.Accepted));
        }

        [Fact]
        public void Declining_an_invite_by_its_delete_button_deletes_it_on_the_server()
        {
            Open();

            WindowViews.Click(Slot("Tester_C"), "AcceptButton/DeleteInviteButton");
            Press(0);

            Assert.True(RunUntil(() => Since<FriendRemovedMessage>().Any()));
            Assert.Contains(Relation("Tester_C")["friends"], side => (string)side["state"] == "Deleted");
            Assert.True(RunUntil(() => Slot("Tester_C") == null));
        }

        [Fact]
        public void Accepting_an_invite_the_inviter_took_back_shows_that_it_was_returned()
        {
            Open();
            Relation("Tester_C")["friends"][0]["state"] = "Deleted";

            Slot("Tester_C").AcceptButton.onClick.Invoke();
            Press(0);
            Assert.True(RunUntil(() => Since<ShowPopupMessage>().Count() == 2));

            Assert.Equal("friends_invite_returned_text", ((StandardNotificationData)Since<ShowPopupMessage>().Last().Data).Content);
        }

        [Fact]
        public void Visiting_a_friend_loads_their_park_and_going_back_reloads_the_own_one()
        {
            Open();
            var instances = ServiceLocator.Instance.GetService<IInstanceManager>();

            Slot("Tester_B").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            WindowViews.Click(_window, "Details/Infos/FriendLevel/VisitFriendButton");
            Assert.True(RunUntil(() => Of<ParkSwitchedMessage>().Any()));
            Assert.Equal(InstanceType.Friend, instances.Current.Type);
            Assert.Equal("5a0000000000000000000102", instances.Current.ParkManager.ParkData.Id.Value);
            Assert.Null(WindowViews.Shown<FriendsWindow>());

            // The friend's 2 employees give 2 jobs at the park's one decoration; a tap on it does
            // them and shows its menu, and the popup's OK goes back with the menu open.
            var visit = ServiceLocator.Instance.GetService<IFriendsManager>().Visits.GetVisitingFriend();
            Assert.Equal(2, visit.TotalJobs);
            Assert.NotNull(ContextMenus.Tap.On(instances.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.DECORATIONS).Single()));
            Assert.Equal(2, visit.JobsDone);
            Press(0);

            Assert.True(RunUntil(() => Of<ParkSwitchedMessage>().Count() == 2 && WindowViews.Shown<FriendsWindow>() != null, 600, 0.1f));
            Assert.True(instances.IsMain);
            Assert.Null(UnityEngine.Object.FindObjectOfType<ContextMenuBase>());
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ErrorNotification));
            Assert.Null(instances.Friend);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "fetchCollectedPoints")));
            Assert.Equal(2, (int)_host.Server.ExecutedCommands.Last(c => (string)c["command_name"] == "fetchCollectedPoints")["amount"]);
            // The friend thanks with a gift, which the next park simulation brings.
            Assert.True(RunUntil(() => Since<ShowPopupMessage>().Any(p => p.Data is FriendGiftReceivedNotificationData)));
            Assert.Equal("Tester_B", ((FriendGiftReceivedNotificationData)Since<ShowPopupMessage>().Last(p => p.Data is FriendGiftReceivedNotificationData).Data).Gifts.Single().Username);
        }

        /// <summary>Opens the friends window from the menu, names the new account in the popup it asks with, and waits for the list.</summary>
        private void Open()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            WindowViews.ClickMenu("Friends");
            _window = WindowViews.Shown<FriendsWindow>();
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                return Popups.Shown is ChangeUserNameNotification;
            }));
            ((ChangeUserNameNotification)Popups.Shown).Input.text = "Gardener_Ann";
            Popups.Click(0);
            // The name goes with the next batch; the news, advert and plain news the game shows meanwhile are closed by their buttons.
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                return Popups.Shown is StandardNotification;
            }, 300, 0.1f));
            Popups.Click(0);
            Assert.True(RunUntil(() => Slot("Tester_B") != null && Popups.Shown == null));
            _started = _published.Count;
        }

        /// <summary>Presses the button at the given place of the next popup, once it is shown and no other closes.</summary>
        private void Press(int button)
        {
            Assert.True(RunUntil(() => Popups.Shown is StandardNotification && Popups.Shown.transform.Find("Buttons").childCount > button));
            Popups.Click(button);
        }

        /// <summary>Presses an open slot and sends the invite dialog with the name typed in.</summary>
        private void Invite(string name)
        {
            _window.GetComponentsInChildren<FriendViewModel>().First(vm => vm.FriendSlot.State == FriendSlotState.Open).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(RunUntil(() => Popups.Shown is FriendInviteNotification));
            ((FriendInviteNotification)Popups.Shown).InputField.text = name;
            _started = _published.Count;
            Popups.Click(0);
            Assert.True(RunUntil(() => Since<FriendInvitedMessage>().Any()));
        }

        /// <summary>The window's slot that shows the named user, or null.</summary>
        private FriendViewModel Slot(string name)
        {
            return _window.GetComponentsInChildren<FriendViewModel>().FirstOrDefault(vm => vm.FriendSlot.Friend != null && vm.FriendSlot.Friend.Name == name);
        }

        /// <summary>The messages published since the window opened (or the last invite was sent).</summary>
        private IEnumerable<T> Since<T>()
        {
            return _published.Skip(_started).OfType<T>();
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
