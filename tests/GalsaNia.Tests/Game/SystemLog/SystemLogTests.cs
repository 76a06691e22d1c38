using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.SystemLog;
using GalsaNia.Quatatia.Modules.Windows;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.SystemLog
{
    /// <summary>The event log window: the user's system notifications from the server, one page at a time.</summary>
    [Collection("UnityHost")]
    public class SystemLogTests : GameRun
    {
        [Fact]
        public void The_event_log_window_shows_the_users_notifications_on_its_one_page()
        {
            var entry = new JObject { ["id"] = 1, ["created"] = "2023-11-14T22:13:20Z", ["type"] = "friend_invite", ["params"] = new JObject { ["username"] = "Tester_C" } };
            _host.Server.Data["answers"]["user/getSystemNotifications"] = new JObject { ["data"] = new JArray(entry), ["total"] = 1, ["offset"] = 0 };
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));

            // No button of the game opens it (see the report); the Navigate its opener would publish.
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, System.Type.GetType("GalsaNia.Quatatia.Modules.SystemLog.Scripts.SystemLogWindow, GalsaNia"), NavigateAction.Show, WindowMode.ShowOverlay));
            var window = UnityEngine.GameObject.Find("SystemLogWindow");
            Assert.True(RunUntil(() => window.GetComponentsInChildren<LogEntryViewModel>().Any()));

            var shown = window.GetComponentsInChildren<LogEntryViewModel>().Single();
            Assert.Equal("friend_invite", shown.Data.Type);
            Assert.Equal("1/1", window.transform.Find("Pager").GetComponent<Text>().text);
            Assert.False(window.transform.Find("Next").GetComponent<Button>().interactable);
            Assert.False(window.transform.Find("Prev").GetComponent<Button>().interactable);
        }
    }
}
