using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Park;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling.Scripts;
using GalsaNia.Tests.Game.ContextMenus;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.MiniGames
{
    /// <summary>
    /// The gambler's chest game as the GambleManager prices it and fills its three chests, started
    /// from the gambler's talk and played on the chests of the gambler's building; the puzzles come
    /// with the daily map's puzzle tiles, which the Meadow tiles have none of, and the game has no
    /// raffle or eye-spy module.
    /// </summary>
    [Collection("UnityHost")]
    public class GamblingTests : GameRun
    {
        [Fact]
        public void A_round_costs_twice_the_next_levels_reward_and_pays_out_more_the_better_the_chest()
        {
            var gambling = Start(0, null);

            Assert.Equal(new VOPrice(100, Currency.Default), gambling.GetGamblePrice(), new PriceComparer());
            var rewards = gambling.GetRewards(null);
            Assert.Equal(new uint[] { 75, 125, 200 }, rewards.OrderBy(r => r.Key).Select(r => r.Value.CurrencyReward.Amount));
            Assert.Equal(new[] { "product_sunstone_parts_small", "product_sunstone_parts_medium", "product_sunstone_parts_big" },
                rewards.OrderBy(r => r.Key).Select(r => r.Value.ProductReward.ProductId));
        }

        /// <summary>
        /// The premium round is offered while its cooldown is over and the premium balance is 1 to
        /// 100; its price, 115% of that balance, is then locked and sent to the server.
        /// </summary>
        [Theory]
        [InlineData(20, null, Currency.Premium, 23u)]
        [InlineData(20, 3600, Currency.Default, 100u)]
        public void The_premium_round_is_offered_to_small_premium_balances_after_its_cooldown(int premium, int? cooldownLeft, Currency currency, uint price)
        {
            var gambling = Start(premium, cooldownLeft);

            Assert.Equal(new VOPrice(price, currency), gambling.GetGamblePrice(), new PriceComparer());
            Assert.Equal(currency == Currency.Premium, RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateGamblePrice"), 60, 1f));
        }

        /// <summary>
        /// The gambler's talk (the data's dlg_gambler, whose trigger's StartGamblingAction starts a
        /// round) shuffles the chests of the building; a tapped chest is confirmed, paid (100 coins)
        /// and opened, and its reward (the server's 50 coins) is paid; the server's balance then equals the client's.
        /// </summary>
        [Fact]
        public void The_gamblers_talk_starts_a_round_and_a_tapped_chest_pays_its_reward()
        {
            Start(0, null);
            var entities = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager;
            var gamble = entities.GetEntities().Single(e => e.HasModule<GambleModule>());
            var gambler = entities.GetEntities().Single(e => e.HasModule<GamblerModule>());
            Assert.True(RunUntil(() => gamble.HasModule<GalsaNia.Quatatia.Modules.Animation.SyncedAnimationModule>()));

            Tap.Press(Tap.On(gambler), "bereden");
            Assert.True(RunUntil(() => { Dialogues.Bubble.Click(); return Of<DialogueFinishedMessage>().Any(); }, 60, 0.1f));
            Assert.True(RunUntil(() => Of<GambleStateChangedMessage>().Any(m => m.State == GambleModule.GambleState.Selection), 600, 0.05f));

            var chest = Object.FindObjectsOfType<SelectorComponent>().Single(c => c.SelectionIndex == 2);
            // The gambler's farewell is read first; the start's news, when it shows on the way, is closed.
            Assert.True(RunUntil(() => { Dialogues.Bubble.Click(); return Dialogues.Bubble.Area == null; }, 60, 0.1f));
            Tap.At(chest);
            Assert.True(RunUntil(() => { Popups.CloseNews(); return Popups.Shown is StandardNotification; }, 60, 0.1f));
            Popups.Click(0);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "chooseCrate")));
            Assert.True(RunUntil(() => Of<GambleFinishedMessage>().Any(), 600, 0.05f));
            Assert.Equal(450u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.Equal(450, (int)_host.Server.Data["users"]["accounts"].Last()["profile"]["balance"]["balance_default"]);
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ErrorNotification));
        }

        /// <summary>Starts the game with the player at level 1 (level 2 rewards 50) and the given premium balance and premium cooldown.</summary>
        private GambleManager Start(int premium, int? premiumCooldownLeft)
        {
            var profile = _host.Server.Data["users"]["accounts"][0]["profile"];
            profile["balance"]["balance_premium"] = premium;
            profile["gamble_data"]["next_premium_gamble"] = premiumCooldownLeft.HasValue ? (JToken)(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + premiumCooldownLeft.Value) : null;
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            return ServiceLocator.Instance.GetService<GambleManager>();
        }

        private class PriceComparer : System.Collections.Generic.IEqualityComparer<VOPrice>
        {
            public bool Equals(VOPrice x, VOPrice y)
            {
                return x.Amount == y.Amount && x.Currency == y.Currency;
            }

            public int GetHashCode(VOPrice price)
            {
                return (int)price.Amount;
            }
        }
    }
}
