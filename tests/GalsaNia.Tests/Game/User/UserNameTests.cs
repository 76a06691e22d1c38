using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.User;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace GalsaNia.Tests.Game.User
{
    /// <summary>
    /// A new device's account has a name the player has yet to choose, so the friends window asks
    /// for one; the server keeps the new name, and refuses a name another player has, for which
    /// the window asks again.
    /// </summary>
    [Collection("UnityHost")]
    public class UserNameTests : GameRun
    {
        /// <summary>The popup's confirm, pressed before a name is typed, does nothing; the typed name goes once.</summary>
        [Fact]
        public void The_name_typed_in_the_popup_is_kept_by_the_server_and_an_empty_one_is_not_confirmed()
        {
            var popup = Open();
            var confirm = popup.transform.Find("Buttons").GetChild(0).GetComponent<Button>();
            confirm.OnPointerClick(new PointerEventData(EventSystem.current));
            popup.Input.text = "Gardener_Ann";
            confirm.OnPointerClick(new PointerEventData(EventSystem.current));

            Assert.Equal("Gardener_Ann", Kept("popup_name_changed_successful_title"));
            Assert.Single(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ChangeUserNameNotification));
            Assert.Single(_host.Server.ExecutedCommands, c => (string)c["command_name"] == "changeUserName");
        }

        [Fact]
        public void A_name_another_player_has_is_refused_and_asked_for_again()
        {
            var popup = Open();
            string name = ServiceLocator.Instance.GetService<IUserManager>().User.Username;
            popup.Input.text = "Tester_B";
            Popups.Click(0);

            Assert.Equal(name, Kept("popup_name_already_exists_title"));
            Assert.True(Popups.Shown is ChangeUserNameNotification);
        }

        /// <summary>Opens the friends window from the menu, which asks for a name.</summary>
        private ChangeUserNameNotification Open()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            WindowViews.ClickMenu("Friends");
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                return Popups.Shown is ChangeUserNameNotification;
            }));
            return (ChangeUserNameNotification)Popups.Shown;
        }

        /// <summary>
        /// Waits for the server's answer, the popup of that title (the command goes with the next batch; the news, advert and plain news
        /// the game shows meanwhile are closed by their buttons), and returns the name the client keeps, which the server
        /// keeps too for the start's device, an account of its own, the last one.
        /// </summary>
        private string Kept(string answer)
        {
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                return Popups.Shown != null && ((StandardNotificationData)((INotification)Popups.Shown).GetData()).Title == answer;
            }, 300, 0.1f));
            string name = ServiceLocator.Instance.GetService<IUserManager>().User.Username;
            Assert.Equal(name, (string)_host.Server.Data["users"]["accounts"].Last()["username"]);
            return name;
        }
    }
}
