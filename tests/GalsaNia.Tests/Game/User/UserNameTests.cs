using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.User;
using Xunit;

namespace GalsaNia.Tests.Game.User
{
    /// <summary>
    /// A new device's account has a name the player has yet to choose, so the friends window asks
    /// for one; the server keeps the new name, and refuses a name another player has, or an empty
    /// one, for which the window asks again.
    /// </summary>
    [Collection("UnityHost")]
    public class UserNameTests : GameRun
    {
        [Theory]
        [InlineData("Gardener_Ann", true, "popup_name_changed_successful_title")]
        [InlineData("Tester_B", false, "popup_name_already_exists_title")]
        [InlineData("", false, "popup_name_same_name_title")]
        public void A_new_name_is_kept_by_the_server_unless_it_is_taken_or_empty(string name, bool success, string answer)
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var user = ServiceLocator.Instance.GetService<IUserManager>().User;
            string kept = success ? name : user.Username;

            WindowViews.ClickMenu("Friends");
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                return Popups.Shown is ChangeUserNameNotification;
            }));
            ((ChangeUserNameNotification)Popups.Shown).Input.text = name;
            Popups.Click(0);

            // The command goes with the next batch; the news and advert the game shows meanwhile are closed by their buttons.
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                return Popups.Shown != null && ((StandardNotificationData)((INotification)Popups.Shown).GetData()).Title == answer;
            }, 300, 0.1f));
            Assert.Equal(!success, Popups.Shown is ChangeUserNameNotification);
            Assert.Equal(kept, user.Username);
            // The start's device has an account of its own, the last one.
            Assert.Equal(kept, (string)_host.Server.Data["users"]["accounts"].Last()["username"]);
        }
    }
}
