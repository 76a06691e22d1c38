using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.Achievements.Notifications;
using GalsaNia.Quatatia.Modules.Achievements.Scripts;
using GalsaNia.Quatatia.Modules.Achievements.ViewModels;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.Scripts;
using GalsaNia.Tests.Game.Containers;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Achievements
{
    /// <summary>
    /// An achievement of two levels (reach level 2, then level 3; each rewarded with 10 coins),
    /// progressed by the XP of a kicked crate in the running game and listed in the achievement window.
    /// </summary>
    [Collection("UnityHost")]
    public class AchievementsTests : GameRun
    {
        [Fact]
        public void Progress_reaching_an_achievement_level_rewards_it_and_moves_on_to_the_next()
        {
            Start(1, 99);
            AchievementTask achievement = Manager.GetActiveAchievements(AchievementCategory.Misc).Single();

            Kick();

            Assert.Equal(1, achievement.NextAchievementLevel);
            Assert.False(achievement.Fulfilled);
            Assert.Single(Of<ShowPopupMessage>(), p => p.PopupType == typeof(AchievementUnlockedNotification));
            Assert.Equal(500u + 50u + 10u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.True(RunUntil(() => Finished().Any(), 600, 0.1f));
            Assert.Equal("ach_levels", (string)Finished().Single()["achievement_id"]);
            Assert.Equal(0, (int)Finished().Single()["level"]);
        }

        /// <summary>
        /// Saved progress (the first level finished) starts the achievement at its second level,
        /// which level 3 finishes; finishing the last level leaves the achievement fulfilled.
        /// </summary>
        [Fact]
        public void Saved_progress_resumes_at_the_next_achievement_level()
        {
            Profile["achievement_progress"] = new JArray(new JObject { ["_id"] = "ach_levels", ["Level"] = 0 });
            Start(2, 295);
            AchievementTask achievement = Manager.GetActiveAchievements(AchievementCategory.Misc).Single();

            Kick();

            Assert.True(achievement.Fulfilled);
            Assert.True(RunUntil(() => Finished().Any(), 600, 0.1f));
            Assert.Equal(new[] { 1 }, Finished().Select(c => (int)c["level"]));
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

        /// <summary>The game of a player of that level and XP, with the data's achievement (levels 2 and 3, 10 coins each) and level 3 at 300 XP.</summary>
        private void Start(int level = 1, int xp = 0)
        {
            Profile["current_level"] = level;
            Profile["current_xp"] = xp;
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
        }

        /// <summary>The player kicks a crate open for its 5 XP.</summary>
        private static void Kick()
        {
            ContainersTests.Kick(ContainersTests.Crate("5a0000000000000000000601"));
        }

        /// <summary>The finished achievement levels the server got.</summary>
        private System.Collections.Generic.IEnumerable<JObject> Finished()
        {
            return _host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == "finishUserAchievement");
        }
    }
}
