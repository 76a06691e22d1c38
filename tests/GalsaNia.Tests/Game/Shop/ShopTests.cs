using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.News;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Shop
{
    /// <summary>The shop's products bought with soft currency: stone costs 10 coins, the player holds 500.</summary>
    [Collection("UnityHost")]
    public class ShopTests : GameRun
    {
        [Fact]
        public void Buying_stones_pays_their_price_puts_them_in_the_inventory_and_sends_buyItem()
        {
            var shop = Start();

            shop.BuyItem(Stone(shop), 3, "char_merchant");
            Flush();
            Assert.True(RunUntil(() => Of<PaymentSuccessMessage>().Any()));

            Assert.Equal(470u, Balance);
            Assert.Equal(5 + 3, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("stone"));
            var sent = Sent("buyItem");
            Assert.Equal(new object[] { "stone", 3, 30 }, new object[] { (string)sent["id"], (int)sent["amount"], (int)sent["price_payed"] });
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType != typeof(NewsNotification));
        }

        [Fact]
        public void A_purchase_the_balance_cannot_pay_is_refused_with_the_bank_alert()
        {
            var shop = Start();

            shop.BuyItem(Stone(shop), 51, "char_merchant");
            Flush();
            RunUntil(() => false, 30);

            Assert.Equal(500u, Balance);
            Assert.Equal(5, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("stone"));
            Assert.Null(Sent("buyItem"));
            var alert = (StandardNotificationData)Of<ShowPopupMessage>().Single().Data;
            Assert.Equal(510u, alert.Prices.Single().Amount);
        }

        private IShopManager Start()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            InventoryTests.LayInventoryBar();
            return ServiceLocator.Instance.GetService<IShopManager>();
        }

        private static IShopItem Stone(IShopManager shop)
        {
            return shop.GetItems().Single(i => i.Id == "stone");
        }

        private static uint Balance
        {
            get { return ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default); }
        }

        private static void Flush()
        {
            ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
        }

        private JObject Sent(string command)
        {
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
