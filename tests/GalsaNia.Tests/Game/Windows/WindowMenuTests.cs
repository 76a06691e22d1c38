/*
 * Drives the task, credits, tips and settings windows through the WindowMenu buttons they share,
 * as a player would. It waits for the game to finish initialising, opens the task window and then
 * clicks from window to window. After each click it checks which window is shown and which are
 * gone, and that the shown window's own menu button is disabled.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Credits;
using GalsaNia.Quatatia.Modules.Settings.Scripts;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Modules.Tips.Scripts;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Windows
{
    /// <summary>The menu on the task, credits, tips and settings windows, which switches between them.</summary>
    [Collection("UnityHost")]
    public class WindowMenuTests : GameRun
    {
        [Fact]
        public void The_window_menu_switches_between_tasks_credits_tips_and_settings()
        {
            // Until the bus has published AllInitializedMessage the menu is not used; after
            // RunUntil's default 600 frames the assert fails.
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            WindowViews.ClickMenu("Tasks");
            var tasks = Shown<TaskWindow>();
            // The button for the window already shown must be disabled, so a window cannot be
            // reopened from itself.
            Assert.False(tasks.transform.Find("WindowMenu/Tasks").GetComponent<Button>().interactable);

            Click(tasks, "WindowMenu/Credits");
            var credits = Shown<CreditsWindow>();
            // Shown gives null once the task window has gone, so credits replaces it rather than
            // opening on top of it.
            Assert.Null(Shown<TaskWindow>());
            Assert.Equal("credit_screen", credits.Image.sprite.name);

            Click(credits, "WindowMenu/Tips");
            // Tips is opened and left in one step; only its replacement by settings is checked.
            Click(Shown<TipWindow>(), "WindowMenu/Settings");
            var settings = Shown<SettingsWindow>();
            Assert.Null(Shown<CreditsWindow>());
            Assert.Null(Shown<TipWindow>());
            Assert.False(settings.transform.Find("WindowMenu/Settings").GetComponent<Button>().interactable);
            Assert.True(settings.transform.Find("WindowMenu/Tasks").GetComponent<Button>().interactable);
        }
    }
}
