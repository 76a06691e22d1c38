/*
 * Opens the bank window from the menu and drives its amount pager and buttons. The tests cover an
 * exchange of 5 of the player's 20 diamonds, the switch to the premium shop, and the cap on the
 * amount at the diamonds held.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Premium;
using Newtonsoft.Json.Linq;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.Bank
{
    /// <summary>The bank, opened from the menu: diamonds (the player holds 20) exchanged for coins at 100 each.</summary>
    [Collection("UnityHost")]
    public class BankTests : GameRun
    {
        [Fact]
        public void Exchanging_5_diamonds_in_the_bank_credits_500_coins_and_sends_exchangeDiamonds()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickMenu("Bank");
            var bank = Shown<BankWindow>();
            // With no amount chosen yet, the exchange button is disabled.
            Assert.False(bank.ExchangeButton.interactable);

            for (int i = 0; i < 5; i++)
            {
                Click(bank, "AmountPager/Increase");
            }
            Assert.Equal("500", Text(bank, "GoldValue"));
            Click(bank, "ExchangeButton");
            // Button 0 of the confirmation popup approves the exchange.
            Popups.Click(0);
            Assert.True(RunUntil(() => Sent("exchangeDiamonds") != null, 600, 0.1f));

            var balance = ServiceLocator.Instance.GetService<IBalanceProvider>().Balance;
            // Coins go from 500 to 1000 and diamonds from 20 to 15.
            Assert.Equal(new uint[] { 1000, 15 }, new[] { balance.GetBalance(Currency.Default), balance.GetBalance(Currency.Premium) });
            Assert.Equal(5, (int)Sent("exchangeDiamonds")["diamond_amount"]);
        }

        [Fact]
        public void The_banks_diamond_shop_button_opens_the_premium_shop_in_its_place()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickMenu("Bank");
            Click(Shown<BankWindow>(), "DiamondShopButton");

            Assert.NotNull(Shown<PremiumShopWindow>());
            // The premium shop replaces the bank rather than opening over it.
            Assert.Null(Shown<BankWindow>());
        }

        [Fact]
        public void The_bank_offers_no_more_diamonds_than_the_player_holds()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickMenu("Bank");
            var bank = Shown<BankWindow>();

            Click(bank, "AmountPager/IncreaseByTen");
            Click(bank, "AmountPager/IncreaseByTen");
            // Three presses would ask for 30, but the pager stops at the 20 diamonds held, worth
            // 2000 coins at 100 each.
            Click(bank, "AmountPager/IncreaseByTen");

            Assert.Equal("20", Text(bank, "AmountPager/DiamondValue"));
            Assert.Equal("2000", Text(bank, "GoldValue"));
        }

        private JObject Sent(string command)
        {
            // LastOrDefault gives null until the command has been sent, which the wait in the
            // exchange test relies on.
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
