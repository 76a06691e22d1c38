/*
 * Checks that a premium payment reported by the fake server is credited and fetched. The test puts
 * one pending payment of 30 into the server's updateParkSimulation answer. It then runs the game
 * until a fetchPayedPremium command is sent, and checks both balances, the payment id sent back
 * and the success popup. Sent returns the latest command of a name, or null.
 */
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Notifications;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Payment
{
    /// <summary>
    /// Premium currency: a payment the server confirms comes with the park simulation's answer.
    /// </summary>
    [Collection("UnityHost")]
    public class PaymentTests : GameRun
    {
        [Fact]
        public void A_payment_the_server_reports_is_credited_and_fetched()
        {
            // The seed is written before the game is run, so the park simulation's answer already
            // carries the payment.
            _host.Server.Data["commands"]["updateParkSimulation"]["pending_payments"] = new JArray(new JObject
            {
                ["_id"] = "5a0000000000000000000701", ["Amount"] = 30, ["has_payed_premium"] = true, ["package"] = "premium_small", ["granted_rewards"] = new JArray(),
            });

            Assert.True(RunUntil(() => Sent("fetchPayedPremium") != null));

            // The premium balance is expected to be 50 after the payment's Amount of 30.
            Assert.Equal(50u, Balance(Currency.Premium));
            // The default currency is untouched at its starting 500.
            Assert.Equal(500u, Balance(Currency.Default));
            // The fetch echoes the pending payment's _id.
            Assert.Equal("5a0000000000000000000701", (string)Sent("fetchPayedPremium")["payment_id"]);
            Assert.Contains(Of<ShowPopupMessage>(), p => p.PopupType == typeof(PaymentSuccessfulNotification));
        }

        private static uint Balance(Currency currency)
        {
            return ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(currency);
        }

        private JObject Sent(string command)
        {
            // LastOrDefault gives null when the command was never sent, which the wait condition
            // relies on.
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
