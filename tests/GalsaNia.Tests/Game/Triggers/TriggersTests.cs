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
            Assert.True(Start(true));

            Assert.Contains("trg_welcome", Sent("setTriggerExecuted").Select(c => (string)c["trigger_id"]));
            Assert.Single(Of<TriggerExecutedMessage>(), m => (string)m.Trigger.Id == "trg_welcome");
            Assert.Equal(525u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.Null(ServiceLocator.Instance.GetService<ITriggerManager>().GetTriggerById("trg_welcome"));
        }

        [Fact]
        public void A_blocked_trigger_stays_active_and_never_runs()
        {
            Start(false);

            Assert.Empty(Of<TriggerExecutedMessage>());
            Assert.Equal(500u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.NotNull(ServiceLocator.Instance.GetService<ITriggerManager>().GetTriggerById("trg_blocked"));
        }

        /// <summary>
        /// Starts the game with the data's triggers (trg_welcome grants 25 coins once a field is
        /// planted, trg_blocked the same on the game's start), plants a field if asked and waits in
        /// game time for the lazy batch to bring the server an executed trigger.
        /// </summary>
        private bool Start(bool plant)
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            if (plant)
            {
                GalsaNia.Tests.Game.Agriculture.CarrotField.Plant(21, 22);
            }
            return RunUntil(() => Sent("setTriggerExecuted").Any(), 600, 0.1f);
        }

        private System.Collections.Generic.IEnumerable<JObject> Sent(string command)
        {
            return _host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == command);
        }
    }
}
