/*
 * Drives the IgnoreManager's create, list and remove calls once the game's first park simulation
 * has run. Start subscribes handlers that record completion events and the last list result in the
 * class's fields, so it must run before any call. The tests then check those fields, the error
 * popups published and the server's stored ignore list.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Friends.Ignore;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Ignore
{
    /// <summary>
    /// The ignore list through the IgnoreManager, as the friends window's ignore page uses it,
    /// against the server's friends.json.
    /// </summary>
    [Collection("UnityHost")]
    public class IgnoreTests : GameRun
    {
        /// <summary>
        /// Completion events in the order raised; stays empty when the server refuses a call.
        /// </summary>
        private readonly List<string> _events = new List<string>();
        /// <summary>
        /// Null until OnGetIgnoresComplete fires, which is what the list step waits on.
        /// </summary>
        private IgnoreEventArgs _list;

        [Fact]
        public void An_ignored_user_is_kept_on_the_ignore_list_until_removed()
        {
            var ignores = Start();

            ignores.createIgnoreByUsername("Tester_D");
            Assert.True(RunUntil(() => _events.Contains("ignored")));
            ignores.getIgnores(10, 0);
            Assert.True(RunUntil(() => _list != null));
            var ignored = _list.data.Single();
            Assert.Equal("Tester_D", ignored.Name);

            ignores.removeIgnore(ignored.Id);
            Assert.True(RunUntil(() => _events.Contains("removed")));
            // Removal must clear the server's stored list too, not only raise the event.
            Assert.Empty(ServerIgnores());
            Assert.Empty(Of<ShowPopupMessage>());
        }

        /// <summary>The server refuses an unknown name with a reason, and a user not ignored with a bare false.</summary>
        [Theory]
        [InlineData(true, "Error\r\nUnknown user: Nobody")]
        [InlineData(false, "Error")]
        public void A_refused_call_shows_an_error_and_raises_no_event(bool ignore, string content)
        {
            var ignores = Start();

            if (ignore)
            {
                ignores.createIgnoreByUsername("Nobody");
            }
            else
            {
                // Removes an id that the player does not ignore, which the server answers with a
                // bare false.
                ignores.removeIgnore("5a0000000000000000000004");
            }
            Assert.True(RunUntil(() => Of<ShowErrorMessage>().Any()));

            Assert.Equal(content, ((StandardNotificationData)Of<ShowErrorMessage>().Single().Data).Content);
            // A refused call must raise neither completion event.
            Assert.Empty(_events);
            Assert.Empty(ServerIgnores());
        }

        private IgnoreManager Start()
        {
            // Waits for updateParkSimulation so the game is fully started before the manager is
            // used.
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            var ignores = ServiceLocator.Instance.GetService<IgnoreManager>();
            ignores.OnIgnoreUserComplete += (sender, e) => _events.Add("ignored");
            ignores.OnRemoveIgnoredUserComplete += (sender, e) => _events.Add("removed");
            // Only the latest list result is kept.
            ignores.OnGetIgnoresComplete += (sender, e) => _list = e;
            return ignores;
        }

        /// <summary>The server's ignore list of the player (the account the game registered).</summary>
        private IEnumerable<JToken> ServerIgnores()
        {
            var player = (string)_host.Server.Data["users"]["accounts"].Last()["user_id"];
            // A player who has ignored no one has no entry, so an empty array is returned for the
            // emptiness checks.
            return _host.Server.Data["friends"]["ignores"][player] ?? new JArray();
        }
    }
}
