using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Triggers.Messages;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Triggers
{
    /// <summary>
    /// The user's active triggers from the server, fired by the game's own conditions.
    /// </summary>
    [Collection("UnityHost")]
    public class TriggersTests : GameRun
    {
        [Fact]
        public void A_trigger_whose_condition_is_met_runs_its_action_and_reports_it_to_the_server()
        {
            AddTrigger("trg_welcome", false);

            Assert.True(StartAndSendLazyBatch(() => Sent("setTriggerExecuted").Any()));

            Assert.Equal("trg_welcome", (string)Sent("setTriggerExecuted").Single()["trigger_id"]);
            Assert.Equal("trg_welcome", (string)Of<TriggerExecutedMessage>().Single().Trigger.Id);
            Assert.Equal(525u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.Null(ServiceLocator.Instance.GetService<ITriggerManager>().GetTriggerById("trg_welcome"));
        }

        [Fact]
        public void A_blocked_trigger_stays_active_and_never_runs()
        {
            AddTrigger("trg_blocked", true);

            StartAndSendLazyBatch(() => Sent("setTriggerExecuted").Any());

            Assert.Empty(Of<TriggerExecutedMessage>());
            Assert.Equal(500u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.NotNull(ServiceLocator.Instance.GetService<ITriggerManager>().GetTriggerById("trg_blocked"));
        }

        /// <summary>The first account gets a trigger on the game's start that grants 25 coins.</summary>
        private void AddTrigger(string id, bool blocked)
        {
            var trigger = new JObject
            {
                ["_id"] = id,
                ["blocked"] = blocked,
                ["conditions"] = new JArray(new JObject { ["type"] = "GameStartedCondition", ["target"] = 1 }),
                ["actions"] = new JArray(new JObject { ["type"] = "GrantBalanceAction", ["amount"] = 25, ["currency"] = "Default" }),
            };
            ((JArray)_host.Server.Data["users"]["accounts"][0]["profile"]["active_triggers"]).Add(trigger);
        }

        /// <summary>Starts the game, lets the lazy batch's 15 seconds pass and waits for the server.</summary>
        private bool StartAndSendLazyBatch(System.Func<bool> received)
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            RunUntil(() => false, 16, 1f);
            return RunUntil(received);
        }

        private System.Collections.Generic.IEnumerable<JObject> Sent(string command)
        {
            return _host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == command);
        }
    }
}
