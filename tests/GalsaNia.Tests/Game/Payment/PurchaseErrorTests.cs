using System.Linq;
using Alvario.Modules.Core;
using Alvario.Modules.Payment;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using Xunit;

namespace GalsaNia.Tests.Game.Payment
{
    /// <summary>Purchases of premium packages that fail, as the premium shop's buttons start them.</summary>
    [Collection("UnityHost")]
    public class PurchaseErrorTests : GameRun
    {
        /// <summary>A package the store does not offer (the server configures premium_small) fails at once; the next purchase still goes to the store, whose decline the player is told.</summary>
        [Fact]
        public void A_declined_purchase_tells_the_player_and_the_next_one_is_tried()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var module = ModuleManager.GetModule<PaymentModule>();
            Assert.True(RunUntil(() => module.IsInitialized));

            module.Purchase("premium_unknown");
            module.Purchase("premium_small");
            RunUntil(() => Of<ShowPopupMessage>().Any(p => p.Data is StandardNotificationData), 60);

            var told = Of<ShowPopupMessage>().Select(p => p.Data).OfType<StandardNotificationData>().Single();
            Assert.Equal("Error", told.Title);
            Assert.Contains("premium_small", told.Content);
        }
    }
}
