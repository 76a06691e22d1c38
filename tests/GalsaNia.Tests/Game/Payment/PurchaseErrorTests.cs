using System.Linq;
using Alvario.Modules.Core;
using Alvario.Modules.Payment;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Payment.Premium;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.Payment
{
    /// <summary>Purchases of premium packages that fail, as the premium shop's buttons start them.</summary>
    [Collection("UnityHost")]
    public class PurchaseErrorTests : GameRun
    {
        /// <summary>The premium shop, opened from the bank, lists the server's premium_small with its 30 diamonds; the store declines its purchase and the player is told.</summary>
        [Fact]
        public void A_package_bought_in_the_premium_shop_is_declined_and_the_player_is_told()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            Assert.True(RunUntil(() => ModuleManager.GetModule<PaymentModule>().IsInitialized));
            ClickMenu("Bank");
            Click(Shown<BankWindow>(), "DiamondShopButton");
            var package = Shown<PremiumShopWindow>().GetComponentsInChildren<PaymentItemViewModel>().Single(i => i.PaymentConfig != null);
            Assert.StartsWith("30 ", Text(package, "CompleteValue"));

            Click(package, "BuyButton");
            RunUntil(() => Of<ShowPopupMessage>().Any(p => p.Data is StandardNotificationData), 60);

            var told = Of<ShowPopupMessage>().Select(p => p.Data).OfType<StandardNotificationData>().Single();
            Assert.Equal("Error", told.Title);
            Assert.Contains("premium_small", told.Content);
        }
    }
}
