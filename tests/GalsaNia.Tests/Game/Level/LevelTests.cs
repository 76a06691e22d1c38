/*
 * Sets the account's XP in the server data, waits for initialization and kicks open a crate worth
 * 5 XP. Depending on the starting XP, the result either crosses into level 2 or stays in level 1.
 * The tests then check the level provider, the HUD's LevelBar, the balances, energy and the
 * levelUp command. The service properties resolve from the ServiceLocator on each access, so they
 * always read the current state.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.User.Scripts;
using GalsaNia.Tests.Game.Containers;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Level
{
    /// <summary>
    /// The user's XP and level (levels 1 at 0 XP, 2 at 100 XP granting 50 coins, 1 premium and 10
    /// energy; the data's achievement adds 10 coins at level 2) as a kicked crate gives its 5 XP.
    /// </summary>
    [Collection("UnityHost")]
    public class LevelTests : GameRun
    {
        [Fact]
        public void Xp_crossing_the_next_level_levels_up_grants_its_rewards_shows_it_in_the_hud_and_tells_the_server()
        {
            // 99 + 5 crate XP = 104, past level 2's 100.
            Start(99);

            Assert.Equal(2, LevelProvider.Level.Level);
            Assert.Equal(104, LevelProvider.Level.Xp);
            Assert.Equal(2, Of<LevelUp>().Single().NewLevel.Level);
            Assert.Single(Of<ShowPopupMessage>(), p => p.PopupType == typeof(LevelUpNotification));
            // 500 starting coins + 50 from level 2 + 10 from the achievement = 560.
            Assert.Equal(560u, Balance.GetBalance(Currency.Default));
            // 20 starting premium + level 2's 1 = 21.
            Assert.Equal(21u, Balance.GetBalance(Currency.Premium));
            Assert.Equal(30, Energy.MaxEnergy);
            // Current energy is set to the new maximum, not merely raised.
            Assert.Equal(30f, Energy.CurrentEnergy);
            Assert.Equal("2", Object.FindObjectOfType<LevelBar>().LevelText.text);

            Assert.True(RunUntil(() => Sent() != null, 600, 0.1f));
            Assert.Equal(2, (int)Sent()["level"]);
            Assert.Single((JArray)Sent()["mails"]);
        }

        /// <summary>XP below the next level moves the HUD's level bar and changes nothing else.</summary>
        [Fact]
        public void Xp_below_the_next_level_moves_the_level_bar_of_the_hud()
        {
            Start(0);
            var bar = Object.FindObjectOfType<LevelBar>();

            // 0 + 5 crate XP = 5.
            Assert.Equal(5, LevelProvider.Level.Xp);
            // The bar shows progress within the current level: 5 − 0 = 5 of 100 − 0 = 100.
            Assert.Equal(LevelProvider.Level.Xp - LevelProvider.Level.CurrentLevelXp, bar.LevelOverlayBar.CurrentAmount);
            Assert.Equal(LevelProvider.Level.NextLevelXp - LevelProvider.Level.CurrentLevelXp, bar.LevelOverlayBar.MaxAmount);
            Assert.Equal("1", bar.LevelText.text);
            Assert.Empty(Of<LevelUp>());
            Assert.Equal(500u, Balance.GetBalance(Currency.Default));
        }

        private static IUserLevelProvider LevelProvider
        {
            get { return ServiceLocator.Instance.GetService<IUserLevelProvider>(); }
        }

        private static IBalance Balance
        {
            get { return ServiceLocator.Instance.GetService<IBalanceProvider>().Balance; }
        }

        private static IEnergy Energy
        {
            get { return ServiceLocator.Instance.GetService<IEnergyManager>().EnergyData; }
        }

        /// <summary>The game of a player with that XP, who taps a crate and kicks it open.</summary>
        private void Start(int xp)
        {
            // Written before the wait for initialization, so the profile the game loads already
            // carries this XP.
            _host.Server.Data["users"]["accounts"][0]["profile"]["current_xp"] = xp;
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ContainersTests.Kick(ContainersTests.Crate("5a0000000000000000000601"));
        }

        private JObject Sent()
        {
            // SingleOrDefault returns null until levelUp is sent and throws if it is sent twice,
            // so a double level-up fails the test.
            return _host.Server.ExecutedCommands.SingleOrDefault(c => (string)c["command_name"] == "levelUp");
        }
    }
}
