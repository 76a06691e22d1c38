/*
 * Checks buying and selling in the merchant's shop, whose stone costs 10 coins against a balance
 * of 500. OpenShop waits for initialization and clicks the shop villager's profession button.
 * ClickStone opens the stone's buy popup. The buy test raises the amount, pays, and checks the
 * balance, the inventory and the buyItem payload. Two tests change the fake server's profile
 * before the game loads and expect a refusal popup with nothing sent. The sell test drags a stone
 * onto the sell area. Balance and Sent read the balance service and the server log each time they
 * are used.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Modules.Shop.Notifications;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.Shop
{
    /// <summary>The shop's products bought with soft currency: stone costs 10 coins, the player holds 500; the merchant's shop window sells it.</summary>
    [Collection("UnityHost")]
    public class ShopTests : GameRun
    {
        [Fact]
        public void Buying_stones_in_the_merchants_shop_pays_their_price_puts_them_in_the_inventory_and_sends_buyItem()
        {
            OpenShop();
            ClickStone();
            var popup = (BuyItemNotificationData)Of<ShowPopupMessage>().Single().Data;
            // The most stones the player can buy is 500 coins divided by 10, which is 50.
            Assert.Equal(50, popup.MaxBuyAmount);

            // The amount starts at one, so two increases make the 3 that buyItem reports.
            Popups.Click("AmountPager/Increase");
            Popups.Click("AmountPager/Increase");
            Popups.Click("Buy");
            // The purchase counts as finished once a payment success message is published.
            Assert.True(RunUntil(() => Of<PaymentSuccessMessage>().Any(), 600, 0.1f));

            // 500 less 3 stones at 10 coins each leaves 470.
            Assert.Equal(470u, Balance);
            // The player held 5 stones before the purchase, and the 3 bought are added to them.
            Assert.Equal(5 + 3, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("stone"));
            var sent = Sent("buyItem");
            // price_payed is the total paid, 3 times 10.
            Assert.Equal(new object[] { "stone", 3, 30 }, new object[] { (string)sent["id"], (int)sent["amount"], (int)sent["price_payed"] });
        }

        [Fact]
        public void A_full_inventory_refuses_the_shops_item_with_the_inventory_full_popup()
        {
            // Every slot of the profile is filled with wood before the game loads, so no slot is
            // free for stone.
            foreach (var slot in _host.Server.Data["users"]["accounts"][0]["profile"]["inventory"]["slots"])
            {
                slot["item"] = new JObject { ["product_id"] = "wood", ["count"] = 99 };
            }
            OpenShop();
            ClickStone();

            Assert.Equal("popup_buy_inventory_full_text", ((StandardNotificationData)Of<ShowPopupMessage>().Single().Data).Content);
            // Null here means buyItem was never sent.
            Assert.Null(Sent("buyItem"));
        }

        [Fact]
        public void A_stone_the_balance_cannot_pay_is_refused_and_OK_opens_the_bank()
        {
            // A balance of 5 cannot pay the stone's price of 10.
            _host.Server.Data["users"]["accounts"][0]["profile"]["balance"]["balance_default"] = 5;
            OpenShop();
            ClickStone();

            Assert.Equal("popup_insufficient_balance_text", ((StandardNotificationData)Of<ShowPopupMessage>().Single().Data).Content);
            // The popup's first button opens the bank window.
            Popups.Click(0);
            Assert.NotNull(Shown<BankWindow>());
            // The refused purchase leaves the balance at 5.
            Assert.Equal(5u, Balance);
            Assert.Null(Sent("buyItem"));
        }

        [Fact]
        public void A_stone_dragged_from_the_inventory_bar_onto_the_shops_sell_area_is_sold_for_2_coins()
        {
            OpenShop();
            var stone = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot.Item != null && s.Slot.Item.ProductId == "stone");

            // The sell area is found by name under the shown shop window.
            Drag.Onto(stone, Shown<ShopWindow>().transform.Find("SellArea"));
            // Dropping the stone opens a popup whose Sell button confirms the sale.
            Popups.Click("Sell");
            Assert.True(RunUntil(() => Sent("sellItem") != null, 600, 0.1f));

            // 500 plus the 2 coins from the sale gives 502.
            Assert.Equal(502u, Balance);
            // The same view model is read again, so its slot shows the 5 stones less the one sold.
            Assert.Equal(4, stone.Slot.Item.Count);
        }

        /// <summary>Opens the merchant's shop with the merchant villager's shop button.</summary>
        private void OpenShop()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickProfession<VillagerShopModule>();
        }

        private static void ClickStone()
        {
            // Entries without an item are skipped, and Single throws unless exactly one entry
            // sells stone.
            var stone = Shown<ShopWindow>().GetComponentsInChildren<ShopItemViewModel>().Single(i => i.Item != null && i.Item.Id == "stone");
            // The click goes to the entry's "Filled" child.
            Click(stone, "Filled");
        }

        private static uint Balance
        {
            get { return ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default); }
        }

        private JObject Sent(string command)
        {
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
