using System.Linq;
using Alvario.Modules.Core;
using Alvario.Modules.Payment;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Notifications;
using GalsaNia.Quatatia.Payment.Premium;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing;
using Xunit;

namespace GalsaNia.Tests.Game.Payment
{
    /// <summary>
    /// Premium currency: a payment the server confirms comes with the park simulation's answer; a
    /// package bought in the store (the premium shop's button) goes through Unity IAP, whose
    /// stand-in declines it.
    /// </summary>
    [Collection("UnityHost")]
    public class PaymentTests : GameRun
    {
        [Fact]
        public void A_payment_the_server_reports_is_credited_and_fetched()
        {
            _host.Server.Data["commands"]["updateParkSimulation"]["pending_payments"] = new JArray(new JObject
            {
                ["_id"] = "5a0000000000000000000701", ["Amount"] = 30, ["has_payed_premium"] = true, ["package"] = "premium_small", ["granted_rewards"] = new JArray(),
            });

            Assert.True(RunUntil(() => Sent("fetchPayedPremium") != null));

            Assert.Equal(50u, Balance(Currency.Premium));
            Assert.Equal(500u, Balance(Currency.Default));
            Assert.Equal("5a0000000000000000000701", (string)Sent("fetchPayedPremium")["payment_id"]);
            Assert.Contains(Of<ShowPopupMessage>(), p => p.PopupType == typeof(PaymentSuccessfulNotification));
        }

        [Fact]
        public void A_premium_package_bought_in_the_store_stays_unpaid_when_the_store_declines()
        {
            _host.Server.Data["templates"]["Payment/getPaymentPrototypes"]["payment_configs"] = new JArray(new JObject
            {
                ["package_name"] = "premium_small", ["type"] = "common", ["coins"] = 30, ["bonus"] = 30,
            });
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var module = ModuleManager.GetModule<PaymentModule>();
            Assert.True(RunUntil(() => module.IsInitialized));

            module.Purchase(ServiceLocator.Instance.GetService<IPremiumPaymentManager>().GetPaymentConfigs().Single().PackageId);
            RunUntil(() => false, 60);

            Assert.Equal(20u, Balance(Currency.Premium));
            Assert.Null(Sent("fetchPayedPremium"));
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(PaymentSuccessfulNotification));
        }

        private static uint Balance(Currency currency)
        {
            return ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(currency);
        }

        private JObject Sent(string command)
        {
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
