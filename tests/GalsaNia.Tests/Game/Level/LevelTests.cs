using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.User.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Level
{
    /// <summary>
    /// The user's XP and level (levels 1 at 0 XP, 2 at 100 XP granting 50 coins, 1 premium and 10
    /// energy; the data's achievement adds 10 coins at level 2) as XP is granted in the running game.
    /// </summary>
    [Collection("UnityHost")]
    public class LevelTests : GameRun
    {
        [Fact]
        public void Xp_crossing_the_next_level_levels_up_grants_its_rewards_and_tells_the_server()
        {
            Start();

            LevelProvider.GrantXp(120, Vector3.zero);

            Assert.Equal(2, LevelProvider.Level.Level);
            Assert.Equal(120, LevelProvider.Level.Xp);
            Assert.Equal(2, Of<LevelUp>().Single().NewLevel.Level);
            Assert.Single(Of<ShowPopupMessage>(), p => p.PopupType == typeof(LevelUpNotification));
            Assert.Equal(560u, Balance.GetBalance(Currency.Default));
            Assert.Equal(21u, Balance.GetBalance(Currency.Premium));
            Assert.Equal(30, Energy.MaxEnergy);
            Assert.Equal(30f, Energy.CurrentEnergy);

            JObject sent = SendLazyBatch("levelUp");
            Assert.Equal(2, (int)sent["level"]);
            Assert.Single((JArray)sent["mails"]);
        }

        [Fact]
        public void Granted_xp_moves_the_level_bar_of_the_hud()
        {
            Start();
            var bar = Object.FindObjectOfType<LevelBar>();

            LevelProvider.GrantXp(50, Vector3.zero);

            Assert.Equal(LevelProvider.Level.Xp - LevelProvider.Level.CurrentLevelXp, bar.LevelOverlayBar.CurrentAmount);
            Assert.Equal(LevelProvider.Level.NextLevelXp - LevelProvider.Level.CurrentLevelXp, bar.LevelOverlayBar.MaxAmount);
            Assert.Equal(50, LevelProvider.Level.Xp);
            Assert.Equal("1", bar.LevelText.text);
        }

        /// <summary>
        /// XP below the next level changes nothing; a gain across two levels grants each level's
        /// rewards once (level 3 at 300 XP grants 100 coins).
        /// </summary>
        [Theory]
        [InlineData(99, 1, 500u)]
        [InlineData(350, 3, 660u)]
        public void Each_level_crossed_grants_its_rewards_once(int xp, int level, uint coins)
        {
            Start();

            LevelProvider.GrantXp(xp, Vector3.zero);

            Assert.Equal(level, LevelProvider.Level.Level);
            Assert.Equal(coins, Balance.GetBalance(Currency.Default));
            Assert.Equal(level > 1 ? 1 : 0, Of<LevelUp>().Count());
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

        private void Start()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
        }

        /// <summary>Lets the lazy batch's 15 seconds pass and returns the command the server got.</summary>
        private JObject SendLazyBatch(string command)
        {
            RunUntil(() => false, 16, 1f);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == command)));
            return _host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == command);
        }
    }
}
