using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.Level;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Tasks
{
    /// <summary>
    /// The user's tasks from the server, accepted, progressed and redeemed with the task window's
    /// finish button.
    /// </summary>
    [Collection("UnityHost")]
    public class TasksTests : GameRun
    {
        private const string TaskId = "5a0000000000000000000301", ChallengeId = "5a0000000000000000000302";

        [Fact]
        public void A_task_accepted_progresses_to_finishable_and_its_redeem_grants_the_reward()
        {
            Start();
            ITask task = Manager.GetTasks().Single(t => (string)t.Id == TaskId);

            new AcceptTaskCommand(task).Execute();
            Assert.Equal(TaskState.Started, task.State);
            Assert.False(task.MayFulfill());

            ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(100, Vector3.zero);
            Assert.Same(task, Of<TaskProgressChangedMessage>().Last().Task);
            Assert.True(Of<TaskProgressChangedMessage>().Last().ChangedCondition.Fulfilled);
            Assert.Same(task, Of<TaskFinishableMessage>().Single().Task);

            WindowViews.ClickMenu("Tasks");
            Assert.Equal(task.Name, Text(Shown<TaskWindow>(), "Tasks/Page1/Task(Clone)/Title"));
            Click(Shown<TaskWindow>(), "FinishTask");
            Assert.Equal(TaskState.Redeemed, task.State);
            Assert.Null(Shown<TaskWindow>());
            Assert.Equal(500u + 50u + 10u + 30u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            var logged = ServiceLocator.Instance.GetService<GalsaNia.Quatatia.Modules.SystemLog.ILogManager>().GetEntries(10, 0).First();
            Assert.Equal(new[] { "task_redeemed", task.Name }, new[] { logged.Type, logged.Params["taskname"] });

            SendLazyBatch("redeemTask");
            Assert.Equal(TaskId, (string)Sent("acceptTask").Single()["task_instance_id"]);
            Assert.Equal(TaskId, (string)Sent("redeemTask").Single()["task_instance_id"]);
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
