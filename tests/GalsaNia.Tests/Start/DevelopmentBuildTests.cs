/*
 * Starts the development build with the showlogin debug switch, so the game waits at a login
 * screen drawn by Unity's immediate-mode GUI. The test logs in by a tester account's button, then
 * opens the debug views with F11 and grants premium money. It checks the balance both in the
 * server's stored account and in the client.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Start
{
    /// <summary>The development build with the debug login screen (debug/showlogin): the tester's clicks and keys reach its tools.</summary>
    [Collection("UnityHost")]
    public class DevelopmentBuildTests : GameRun
    {
        public DevelopmentBuildTests() : base(true, "showlogin")
        {
        }

        [Fact]
        public void A_tester_logs_in_by_the_login_screen_and_grants_premium_from_the_debug_views_page()
        {
            // The account's button label starts the login; initialising then gets up to 1200
            // frames.
            UnityHost.ClickGUI("Tester_B");
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any(), 1200));
            Assert.Equal("Tester_B", ServiceLocator.Instance.GetService<IUserManager>().User.Username);

            UnityHost.PressKey(KeyCode.F11);
            UnityHost.ClickGUI("SuperPlayer");
            UnityHost.TypeGUI("Money to grant:", "30");
            UnityHost.ClickGUI("Grant as Premium");
            JToken balance = _host.Server.Data["users"]["accounts"][1]["profile"]["balance"];
            // Granting 30 must bring the balance to 50, so the account starts with 20.
            Assert.True(RunUntil(() => (int)balance["balance_premium"] == 50));

            // The client's balance provider must show the same 50, as an unsigned value.
            Assert.Equal(50u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Premium));
        }
    }
}
