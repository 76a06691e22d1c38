using System;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Commands;
using GalsaNia.Quatatia.Modules.Shop.Notifications;
using GalsaNia.Quatatia.Modules.Trader;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Trader
{
    /// <summary>
    /// The merchant's store: it buys up to 10 stones at its trade price (half the sell price of 2,
    /// rounded up: 1 coin) and offers 5 stones at its offer price (the shop's 10 times 1.25,
    /// rounded up: 13 coins). The windows' popups are answered as their buttons do.
    /// </summary>
    [Collection("UnityHost")]
    public class TraderTests : GameRun
    {
        [Fact]
        public void Accepting_the_merchants_trade_sells_stones_at_its_price_and_lowers_its_demand()
        {
            Start();
            var trader = ServiceLocator.Instance.GetService<ITraderManager>();
            var trade = trader.GetTrades().Single(t => t.ProductId == "stone");
            var slot = Inventory.GetSlotForProduct("stone");

            trader.SellItem(slot.Item.ProductTemplate.GetExtensionData<IShopItem>(), 3, slot);
            Flush();
            Assert.True(RunUntil(() => Sent("sellItemToTrader") != null));

            Assert.Equal(503u, Balance);
            Assert.Equal(2, Inventory.GetProductCount("stone"));
            Assert.Equal(7, trade.Amount);
            var sold = Sent("sellItemToTrader")["items"][0];
            Assert.Equal(new object[] { "stone", 3, "5a0000000000000000000021" }, new object[] { (string)sold["id"], (int)sold["amount"], (string)sold["slot_id"] });
        }

        [Fact]
        public void The_merchants_offer_is_bought_at_its_trader_price_up_to_its_amount()
        {
            Start();
            var trader = ServiceLocator.Instance.GetService<ITraderManager>();
            var offer = trader.GetOffers().Single();
            var item = offer.ProductTemplate.GetExtensionData<IShopItem>();

            // As the trader window hands it on (OnBuyCommandAdded): the bought amount leaves the offer.
            Action<AbstractCommand> reduceOffer = c => trader.UpdateItem("stone", (int)((BuyItemCommand)c).GetBuyAmount(), TraderAction.Offer);

            ServiceLocator.Instance.GetService<IShopManager>().HandleSale(item, TraderManager.TRADER_CHAR, offer.Price, offer.Amount, reduceOffer);
            var popup = (BuyItemNotificationData)Of<ShowPopupMessage>().Single().Data;
            Assert.Equal(5, popup.MaxBuyAmount);
            ServiceLocator.Instance.GetService<IShopManager>().BuyItem(popup.Item, 2, popup.SellerId, popup.BasicPrice, popup.BuyCommandAddedCallback);
            Flush();
            Assert.True(RunUntil(() => Sent("buyItem") != null));

            Assert.Equal(474u, Balance);
            Assert.Equal(7, Inventory.GetProductCount("stone"));
            Assert.Equal(3, offer.Amount);
            Assert.Equal(26, (int)Sent("buyItem")["price_payed"]);
        }

        private static IInventoryManager Inventory
        {
            get { return ServiceLocator.Instance.GetService<IInventoryManager>(); }
        }

        private static uint Balance
        {
            get { return ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default); }
        }

        /// <summary>The game with the data's 5 stones in the inventory.</summary>
        private void Start()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            InventoryTests.LayInventoryBar();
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
