using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Settings.Messages;
using GalsaNia.Quatatia.User;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Settings
{
    /// <summary>The player's settings from the server, changed in the settings window and saved when it closes.</summary>
    [Collection("UnityHost")]
    public class SettingsTests : GameRun
    {
        [Fact]
        public void A_setting_changed_in_the_settings_window_is_saved_and_kept_by_the_server()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var manager = ServiceLocator.Instance.GetService<ISettingsManager>();
            ISettings settings = manager.Settings;
            Assert.True(settings.AllowFriendRequests);

            settings.AllowFriendRequests = false;
            manager.SaveSettings(settings);

            Assert.Same(settings, Of<SettingsChangedMessage>().Last().Settings);
            RunUntil(() => false, 16, 1f);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "saveSettings")));
            Assert.False((bool)_host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "saveSettings")["settings"]["invite_enabled"]);
            string userId = ServiceLocator.Instance.GetService<IUserManager>().User.Id;
            JToken account = ((JArray)_host.Server.Data["users"]["accounts"]).Single(a => (string)a["user_id"] == userId);
            Assert.False((bool)account["profile"]["settings"]["invite_enabled"]);
            Assert.True((bool)account["profile"]["settings"]["sound_enabled"]);
        }
    }
}
