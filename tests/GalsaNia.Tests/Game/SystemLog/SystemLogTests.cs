/*
 * Opens the event log from the scene's menu once the game is initialized, then checks the one
 * notification it lists, its type and formatted date, and the pager.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.SystemLog;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.SystemLog
{
    /// <summary>The event log window, opened from the menu: the user's system notifications from the server (users.json), one page at a time.</summary>
    [Collection("UnityHost")]
    public class SystemLogTests : GameRun
    {
        [Fact]
        public void The_event_log_window_shows_the_users_notifications_on_its_one_page()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));

            ClickMenu("SystemLog");
            var window = UnityEngine.GameObject.Find("SystemLogWindow");
            // The entries appear only after the window fills, so the test waits for the first view
            // model.
            Assert.True(RunUntil(() => window.GetComponentsInChildren<LogEntryViewModel>().Any()));

            // Single also asserts that the window holds exactly one entry.
            var shown = window.GetComponentsInChildren<LogEntryViewModel>().Single();
            Assert.Equal("friend_invite", shown.Data.Type);
            Assert.Equal("14.11.2023 22:13", shown.Date.text);
            // With one entry the pager reads 1/1, so both Next and Prev stay non-interactable.
            Assert.Equal("1/1", Text(window.transform, "Pager"));
            Assert.False(window.transform.Find("Next").GetComponent<Button>().interactable);
            Assert.False(window.transform.Find("Prev").GetComponent<Button>().interactable);
        }
    }
}
