using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.Achievements.Notifications;
using GalsaNia.Quatatia.Modules.Achievements.Scripts;
using GalsaNia.Quatatia.Modules.Achievements.ViewModels;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.User.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Achievements
{
    /// <summary>
    /// An achievement of two levels (reach level 2, then level 3; each rewarded with 10 coins),
    /// progressed by the player's XP in the running game and listed in the achievement window.
    /// </summary>
    [Collection("UnityHost")]
    public class AchievementsTests : GameRun
    {
        [Fact]
        public void Progress_reaching_an_achievement_level_rewards_it_and_moves_on_to_the_next()
        {
            Start();
            AchievementTask achievement = Manager.GetActiveAchievements(AchievementCategory.Misc).Single();

            ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(100, Vector3.zero);

            Assert.Equal(1, achievement.NextAchievementLevel);
            Assert.False(achievement.Fulfilled);
            Assert.Single(Of<ShowPopupMessage>(), p => p.PopupType == typeof(AchievementUnlockedNotification));
            Assert.Equal(500u + 50u + 10u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            JObject sent = SendLazyBatch("finishUserAchievement").Single();
            Assert.Equal("ach_levels", (string)sent["achievement_id"]);
            Assert.Equal(0, (int)sent["level"]);
        }

        /// <summary>
        /// Saved progress (the first level finished) starts the achievement at its second level,
        /// which only level 3 finishes; finishing the last level leaves the achievement fulfilled.
        /// </summary>
        [Theory]
        [InlineData(100, new int[0], false)]
        [InlineData(300, new[] { 1 }, true)]
        public void Saved_progress_resumes_at_the_next_achievement_level(int xp, int[] finishedLevels, bool fulfilled)
        {
            Profile["achievement_progress"] = new JArray(new JObject { ["_id"] = "ach_levels", ["Level"] = 0 });
            Start();
            AchievementTask achievement = Manager.GetActiveAchievements(AchievementCategory.Misc).Single();

            ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(xp, Vector3.zero);

            Assert.Equal(fulfilled, achievement.Fulfilled);
            Assert.Equal(finishedLevels, SendLazyBatch("levelUp").Select(c => (int)c["level"]));
        }

        [Fact]
        public void The_achievement_window_from_the_character_window_lists_the_achievements_of_the_chosen_category()
        {
            Start();
            GameObject.Find("PlayerPortrait").GetComponent<Button>().onClick.Invoke();
            Click(Shown<CharacterWindow>(), "Achievements");
            var window = Shown<AchievementWindow>();
            Assert.Empty(window.GetComponentsInChildren<UserAchievementViewModel>().Where(v => v.Achievement != null));

            Click(window, "Misc");

            Assert.Same(Manager.GetActiveAchievements(AchievementCategory.Misc).Single(),
                window.GetComponentsInChildren<UserAchievementViewModel>().Single(v => v.Achievement != null).Achievement);
        }

        private static IAchievementManager Manager
        {
            get { return ServiceLocator.Instance.GetService<IAchievementManager>(); }
        }

        private JToken Profile
        {
            get { return _host.Server.Data["users"]["accounts"][0]["profile"]; }
        }

        /// <summary>The game with the data's achievement (levels 2 and 3, 10 coins each) and level 3 at 300 XP.</summary>
        private void Start()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
        }

        /// <summary>
        /// Lets the lazy batch's 15 seconds pass, waits for the given command and returns the
        /// finished achievement levels the server got.
        /// </summary>
        private System.Collections.Generic.IEnumerable<JObject> SendLazyBatch(string command)
        {
            RunUntil(() => false, 16, 1f);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == command)));
            return _host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == "finishUserAchievement");
        }
    }
}
