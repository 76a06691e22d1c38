using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.News;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using Alvario.Stonies.Tracking.CrossPromotion;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.ContextMenus;
using GalsaNia.Tests.Game.Dialogues;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Tasks
{
    /// <summary>
    /// The user's tasks from the server: a villager's task accepted, progressed and redeemed, and a
    /// challenge that runs out.
    /// </summary>
    [Collection("UnityHost")]
    public class TasksTests : GameRun
    {
        private const string TaskId = "5a0000000000000000000301", ChallengeId = "5a0000000000000000000302";

        /// <summary>
        /// The builder offers task_level_2 through its quest dialogue; accepted, it shows in the task
        /// window, and once a crate's XP brings level 2 (50 coins, and 10 of its achievement), the
        /// builder takes it back for its 30 coins.
        /// </summary>
        [Fact]
        public void A_task_accepted_from_its_villager_is_listed_and_redeemed_there_once_fulfilled()
        {
            _host.Server.Data["users"]["accounts"][0]["profile"]["current_xp"] = 99;
            Start();
            ITask task = Manager.GetTasks().Single(t => (string)t.Id == TaskId);
            var entities = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager;
            var builder = entities.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS).Single(v => v.GetModule<VillagerDataProvider>().Data.TemplateId == "char_builder");

            Talk(builder, "quest");
            Assert.IsType<AcceptTaskNotification>(Popups.Shown);
            Popups.Click(1);
            Assert.Equal(TaskState.Started, task.State);
            WindowViews.ClickMenu("Tasks");
            Assert.Equal(task.Name, Text(Shown<TaskWindow>(), "Tasks/Page1/Task(Clone)/Title"));
            Click(Shown<TaskWindow>(), "Close");

            var crate = entities.GetEntitiesOfType(GameEntityTypeStone.CONTAINERS).Single(c => (string)c.GetModule<ContainerDataProvider>().Id == "5a0000000000000000000601");
            // The start's news, advert and plain news are closed by their buttons before the crate brings the level-up.
            Assert.True(RunUntil(() => { Popups.CloseNews(); return Of<PopupClosedMessage>().Count(p => p.PopupType == typeof(NewsNotification) || p.PopupType == typeof(CrossPromotionNotification)) == 3; }, 600, 0.1f));
            Tap.On(crate);
            Assert.True(RunUntil(() => task.MayFulfill(), 600, 0.05f));
            // The level-up popup closes by itself.
            Assert.True(RunUntil(() => Popups.Shown == null, 300, 0.1f));

            Talk(builder, "quest_abgeben");
            Popups.Click(0);
            Assert.Equal(TaskState.Redeemed, task.State);
            Assert.Equal(500u + 50u + 10u + 30u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            SendLazyBatch("redeemTask");
            Assert.Equal(TaskId, (string)Sent("acceptTask").Single()["task_instance_id"]);
        }

        /// <summary>Taps the villager, presses its menu's button and reads the dialogue to its end; returns when its popup shows.</summary>
        private void Talk(GameEntity villager, string button)
        {
            Tap.Press(Tap.On(villager), button);
            Assert.True(RunUntil(() => { Bubble.Click(); return Popups.Shown != null; }, 60, 0.1f));
        }

        [Fact]
        public void A_started_challenge_past_its_time_fails_and_leaves_the_task_list()
        {
            _host.Server.Data["users"]["accounts"][0]["profile"]["tasks"][1]["expiration_time"] = 1700000000;
            Start();

            RunUntil(() => Of<TaskFailedMessage>().Any(), 3, 1f);

            Assert.Equal(ChallengeId, (string)Of<TaskFailedMessage>().Single().Task.Id);
            Assert.DoesNotContain(ChallengeId, Manager.GetTasks().Select(t => (string)t.Id));
            SendLazyBatch("failedTask");
        }

        private static ITaskManager Manager
        {
            get { return ServiceLocator.Instance.GetService<ITaskManager>(); }
        }

        /// <summary>
        /// The game with the data's tasks: a task to reach level 2, rewarded with 30 coins, and a
        /// started challenge (its time here run out if asked).
        /// </summary>
        private void Start()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
        }

        private void SendLazyBatch(string command)
        {
            RunUntil(() => false, 16, 1f);
            Assert.True(RunUntil(() => Sent(command).Any()));
        }

        private System.Collections.Generic.IEnumerable<JObject> Sent(string command)
        {
            return _host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == command);
        }
    }
}
