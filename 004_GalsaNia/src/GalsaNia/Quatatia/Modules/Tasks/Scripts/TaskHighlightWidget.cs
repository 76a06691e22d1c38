/*
 * Keeps a badge and an effect object in step with the number of tasks ready to hand in.
 * registerServices fetches the task manager that RefreshCounter queries. Init subscribes to the
 * redeemed, finishable and received task messages, registers each subscription for cleanup, and
 * counts once right away. Each message triggers the same full recount; the message's own task is
 * not used.
 */
using System.Linq;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Tasks;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Tasks.Scripts
{
    public class TaskHighlightWidget : ViewModelBehavior
    {
        public BadgeNumber FinishedQuestIndicator;
        public GameObject Effect;

        ITaskManager _taskManager;

        protected override void registerServices()
        {
            base.registerServices();

            _taskManager = _serviceLocator.GetService<ITaskManager>();
        }

        protected override void Init()
        {
            base.Init();

            AddSubscribtionForCleanup(_bus.Subscribe<TaskRedeemedMessage>(OnTaskRedeemed));
            AddSubscribtionForCleanup(_bus.Subscribe<TaskFinishableMessage>(OnTaskFinishable));
            AddSubscribtionForCleanup(_bus.Subscribe<TasksReceivedMessage>(OnTasksReceived));
            
            RefreshCounter();
        }

        void OnTasksReceived(TasksReceivedMessage msg)
        {
            RefreshCounter();
        }

        private void OnTaskFinishable(TaskFinishableMessage msg)
        {
            RefreshCounter();
        }

        private void OnTaskRedeemed(TaskRedeemedMessage msg)
        {
            RefreshCounter();
        }

        protected void RefreshCounter()
        {
            // Only tasks of type Task count, so challenges never raise the badge.
            int openTaskCount = _taskManager.GetTasks().Count(t => t.State == TaskState.Started && t.TaskType == TaskType.Task && t.MayFulfill());

            // A count of zero hides both the effect and the badge.
            bool active = openTaskCount > 0;

            // set new marker
            if (Effect != null)
            {
                Effect.gameObject.SetActive(active);
            }

            if (FinishedQuestIndicator != null)
            {
                FinishedQuestIndicator.SetActive(active);
                FinishedQuestIndicator.Count = openTaskCount;
            }
        }
    }
}
