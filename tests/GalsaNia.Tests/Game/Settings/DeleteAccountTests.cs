using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Settings.Scripts;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.User;
using GalsaNia.Core.Service;
using Newtonsoft.Json.Linq;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Settings
{
    /// <summary>The settings window's account deletion refused for a wrong password.</summary>
    [Collection("UnityHost")]
    public class DeleteAccountTests : GameRun
    {
        [Fact]
        public void After_a_refused_deletion_the_error_is_closed_and_no_popup_comes_back()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            WindowViews.ClickMenu("Tasks");
            Click(Shown<TaskWindow>(), "WindowMenu/Settings");
            Click(Shown<SettingsWindow>(), "DeleteAccount");
            var popup = Assert.IsType<DeleteAccountNotification>(Popups.Shown);
            popup.Password.text = "wrong";
            Popups.Click(0);

            Assert.True(RunUntil(() => Popups.Shown is StandardNotification, 60, 0.1f));
            Popups.Click(0);
            RunUntil(() => false, 30, 0.1f);

            Assert.Null(Popups.Shown);
            string userId = ServiceLocator.Instance.GetService<IUserManager>().User.Id;
            Assert.Contains((JArray)_host.Server.Data["users"]["accounts"], a => (string)a["user_id"] == userId);
        }
    }
}
