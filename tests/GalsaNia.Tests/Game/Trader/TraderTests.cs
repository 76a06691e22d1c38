/*
 * Sells and buys stones through the trader window, the way a player would. Start waits for
 * initialisation, and ClickProfession opens the window of the villager with the trade module. The
 * amount pager's presses set how many stones are traded, and each test then checks the balance,
 * the inventory, the window's counts and the command the host's server ran. Sent returns the last
 * command with a given name, or null, so waiting for it to be non-null waits until the request has
 * arrived. Balance and Inventory read the live services on every access.
 */
using System;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Shop.Commands;
using GalsaNia.Quatatia.Modules.Shop.Notifications;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Modules.Trader.Scripts;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.Trader
{
    /// <summary>
    /// The merchant's store: it buys up to 10 stones at its trade price (half the sell price of 2,
    /// rounded up: 1 coin) and offers 5 stones at its offer price (the shop's 10 times 1.25,
    /// rounded up: 13 coins). The trader window (the trader villager's button) shows the offer and, on its trades tab, the trade; the popups are answered as their buttons do.
    /// </summary>
    [Collection("UnityHost")]
    public class TraderTests : GameRun
    {
        [Fact]
        public void Stones_sold_in_the_trades_tab_pay_the_merchants_price_and_lower_its_demand()
        {
            Start();
            ClickProfession<VillagerTradeModule>();
            Click(Shown<TraderWindow>(), "TabTrades");
            // Only one trade view is bound to an item; Single fails otherwise.
            var trade = Shown<TraderWindow>().GetComponentsInChildren<TraderItemViewModel>().Single(vm => vm.Item != null);

            Click(trade, "Filled");
            Popups.Click("AmountPager/Increase");
            Popups.Click("AmountPager/Increase");
            // The pager starts at 1 and two presses make 3 stones, sold at 1 coin each.
            Popups.Click("Sell");
            Assert.True(RunUntil(() => Sent("sellItemToTrader") != null, 600, 0.1f));

            // 500 + 3 × 1 = 503.
            Assert.Equal(503u, Balance);
            Assert.Equal(2, Inventory.GetProductCount("stone"));
            // The merchant's demand drops from 10 to 7 after 3 stones are sold.
            Assert.Equal("7", Text(trade, "Filled/Count"));
            var sold = Sent("sellItemToTrader")["items"][0];
            Assert.Equal(new object[] { "stone", 3, "5a0000000000000000000021" }, new object[] { (string)sold["id"], (int)sold["amount"], (string)sold["slot_id"] });
        }

        [Fact]
        public void The_merchants_offer_is_bought_in_its_window_at_its_trader_price_up_to_its_amount()
        {
            Start();
            ClickProfession<VillagerTradeModule>();
            var offer = Shown<TraderWindow>().GetComponentsInChildren<TraderItemViewModel>().Single(vm => vm.Item != null);
            // The first tab shows the offer: 5 stones at 13 coins each.
            Assert.Equal(new[] { "5", "13" }, new[] { Text(offer, "Filled/Count"), Text(offer, "Filled/Prices/Price/Amount") });

            Click(offer, "Filled");
            // The buy popup caps the amount at the offer's 5 stones.
            Assert.Equal(5, ((BuyItemNotificationData)Of<ShowPopupMessage>().Single().Data).MaxBuyAmount);
            Popups.Click("AmountPager/Increase");
            // One press raises the amount from 1 to 2 stones, so the price is 2 × 13 = 26.
            Popups.Click("Buy");
            Assert.True(RunUntil(() => Sent("buyItem") != null, 600, 0.1f));

            // 500 − 26 = 474, and 5 + 2 = 7 stones.
            Assert.Equal(474u, Balance);
            Assert.Equal(7, Inventory.GetProductCount("stone"));
            // The offer falls from 5 to 3.
            Assert.Equal("3", Text(offer, "Filled/Count"));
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
        }

        private JObject Sent(string command)
        {
            // LastOrDefault picks the newest matching command, and null until one arrives.
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
