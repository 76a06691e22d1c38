/*
 * Checks the settings window and the server copy of the player's settings. Open waits for
 * initialization, opens the task window from the main menu, and opens settings from that window's
 * menu. The music and avatar tests change a setting and close the window. They then expect a
 * single saveSettings command and check the account in the fake server's data, found by the
 * current user's id. The delete test types the account's password, confirms, and checks that the
 * account is removed. It also checks that quitting waits for the final OK. Avatars and Marked read
 * the avatars on the shown page and which of them show a selection.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Settings.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Settings.Scripts;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.User;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Settings
{
    /// <summary>The player's settings from the server, changed in the settings window and saved when it closes.</summary>
    [Collection("UnityHost")]
    public class SettingsTests : GameRun
    {
        [Fact]
        public void Music_switched_off_in_the_settings_window_is_saved_and_kept_by_the_server()
        {
            var settings = Open();
            // Music starts switched on, as the server's settings give it.
            Assert.True(ServiceLocator.Instance.GetService<ISettingsManager>().Settings.MusicEnabled);

            // Flipping the toggle turns music off before the window is closed.
            Switch(settings, "MusicToggle");
            Click(settings, "Close");

            // The window is gone as soon as Close has been clicked.
            Assert.Null(Shown<SettingsWindow>());
            // The latest change message already carries music off, before any save reaches the
            // server.
            Assert.False(Of<SettingsChangedMessage>().Last().Settings.MusicEnabled);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "saveSettings"), 600, 0.1f));
            // Single also proves that the settings were saved exactly once.
            Assert.False((bool)_host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "saveSettings")["settings"]["music_enabled"]);
            string userId = ServiceLocator.Instance.GetService<IUserManager>().User.Id;
            // The account is found by the current user's id, not by its position in the list.
            JToken account = ((JArray)_host.Server.Data["users"]["accounts"]).Single(a => (string)a["user_id"] == userId);
            Assert.False((bool)account["profile"]["settings"]["music_enabled"]);
            // Sound stays on, so only the changed field differs.
            Assert.True((bool)account["profile"]["settings"]["sound_enabled"]);
        }

        [Fact]
        public void The_avatar_chosen_in_the_settings_window_is_marked_saved_and_kept_by_the_server()
        {
            var settings = Open();
            // The shown page lists four avatars in this order.
            Assert.Equal(new[] { "avatar_1", "avatar_2", "avatar_3", "avatar_4" }, Avatars(settings).Select(a => a.Avatar));
            // The mark on the current avatar can appear a little after opening, hence the wait.
            Assert.True(RunUntil(() => Marked(settings).SequenceEqual(new[] { "avatar_1" }), 10));

            // Index 1 is avatar_2, by the order checked above.
            Avatars(settings)[1].GetComponent<Button>().onClick.Invoke();
            // Choosing moves the single mark at once.
            Assert.Equal(new[] { "avatar_2" }, Marked(settings));
            Click(settings, "Close");

            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "saveSettings"), 600, 0.1f));
            Assert.Equal("avatar_2", (string)_host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "saveSettings")["settings"]["avatar_id"]);
            string userId = ServiceLocator.Instance.GetService<IUserManager>().User.Id;
            JToken account = ((JArray)_host.Server.Data["users"]["accounts"]).Single(a => (string)a["user_id"] == userId);
            Assert.Equal("avatar_2", (string)account["profile"]["settings"]["avatar_id"]);

            // Reopening reads the state anew, and the mark follows the saved avatar.
            settings = Open();
            Assert.True(RunUntil(() => Marked(settings).SequenceEqual(new[] { "avatar_2" }), 10));
            // Clicking the avatar that is already chosen leaves it marked, so a second click does
            // not clear the choice.
            Avatars(settings)[1].GetComponent<Button>().onClick.Invoke();
            Assert.Equal(new[] { "avatar_2" }, Marked(settings));
        }

        [Fact]
        public void Deleting_the_account_with_its_password_removes_it_on_the_server_and_the_game_quits_after_the_ok()
        {
            var settings = Open();
            string userId = ServiceLocator.Instance.GetService<IUserManager>().User.Id;
            // This is the server's live list, so the removal checked below shows up in it.
            JArray accounts = (JArray)_host.Server.Data["users"]["accounts"];
            // A device's account has no password of its own: the empty one deletes it.
            string password = (string)accounts.Single(a => (string)a["user_id"] == userId)["password"] ?? string.Empty;

            Click(settings, "DeleteAccount");
            var popup = Assert.IsType<DeleteAccountNotification>(Popups.Shown);
            // The password goes into the delete popup's own text field, and the first button
            // confirms.
            popup.Password.text = password;
            Popups.Click(0);

            // Confirming also closes the settings window.
            Assert.Null(Shown<SettingsWindow>());
            // A standard notification reports the deletion.
            Assert.True(RunUntil(() => Popups.Shown is StandardNotification, 60, 0.1f));
            Assert.DoesNotContain(accounts, a => (string)a["user_id"] == userId);
            // The game does not quit until that notification's OK is clicked.
            Assert.False(UnityHost.QuitRequested);
            Popups.Click(0);
            Assert.True(UnityHost.QuitRequested);
        }

        [Fact]
        public void The_imprint_from_the_menu_closes_by_its_close_button()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            WindowViews.ClickMenu("Imprint");
            Assert.True(RunUntil(() => Popups.Shown is ImprintNotification));

            Popups.Click("Close");

            // Closing takes effect over time, so the test waits until no popup is left.
            Assert.True(RunUntil(() => Popups.Shown == null, 60, 0.1f));
        }

        /// <summary>The avatars on the list's shown page.</summary>
        private static AvatarViewModel[] Avatars(SettingsWindow settings)
        {
            // Only the page under "Avatars/Current" is searched, so avatars on other pages are not
            // counted.
            return settings.transform.Find("Avatars/Current").GetComponentsInChildren<AvatarViewModel>();
        }

        private static string[] Marked(SettingsWindow settings)
        {
            return Avatars(settings).Where(a => a.Selection.gameObject.activeSelf).Select(a => a.Avatar).ToArray();
        }

        /// <summary>The settings window, from the menu of the task window that the main menu opens.</summary>
        private SettingsWindow Open()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            WindowViews.ClickMenu("Tasks");
            Click(Shown<TaskWindow>(), "WindowMenu/Settings");
            return Shown<SettingsWindow>();
        }
    }
}
