/*
 * Debug mode that lists the daily task templates of the task manager and lets a click start a task
 * from one. UpdateList takes the templates from TaskManager once the service is ensured. Filter
 * keeps templates whose Id value contains the filter text, and Draw turns each one into a button
 * that executes a CreateTaskVariation debug command. Below the list, DrawActiveTasks shows a
 * remove button for each current task that has a daily template id.
 */
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Maintenance.Debug;
using GalsaNia.Quatatia.Modules.Tasks;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
    public class DailyQuestsDebugMode :
        AbstractListDebugMode<VOTaskTemplate>
    {
        private EnsuredService<ITaskManager> _repository
            = new EnsuredService<ITaskManager>();

        public DailyQuestsDebugMode() {}

        public override DebugViewCategory Category
        {
            get { return DebugViewCategory.QuickPlay; }
        }

        public override string Name { get { return "Daily Quests"; } }

        public override string Description
        {
            get { return "Click on the quest to activate it"; }
        }

        public override int Priority
        {
            get
            {
                return 99;
            }
        }

        /// <summary>
        /// Can be overridden to update list only if something would change.
        /// </summary>
        protected override void UpdateList()
        {
            if (_repository.Ensured)
            {
                // DailyTemplates is read through the concrete TaskManager type; until the service
                // is ensured, the previous list stays in place.
                _myList = (_repository.Service as TaskManager).DailyTemplates;                
            }
        }

        #region AbstractDebugMode
        public override void PrintStaticContent()
        {
            base.PrintStaticContent();
        }

        protected override void Draw(VOTaskTemplate t)
        {
            if (UnityEngine.GUILayout.Button(t.Id.ToString(), DebugView.BUTTON_STYLE))
            {
                // A click wraps the variation in a DebugCommand and executes it immediately.
                var cmd = new DebugCommand(new CreateTaskVariation(t, true));
                cmd.Execute();
            }
        }

        protected override bool Filter(VOTaskTemplate filterObj)
        {
            // Case-sensitive substring match on the Id value; an empty filter matches every
            // template because Contains of an empty string is true.
            return filterObj.Id.Value.Contains(_filter);
        }

        public override void PrintScrollViewContent()
        {
            base.PrintScrollViewContent();
            DrawActiveTasks();
        }

        private void DrawActiveTasks()
        {
            var tasks = _repository.Service.GetTasks().ToList();
            UnityEngine.GUILayout.Label("Active Daily Quests", DebugView.LABEL_STYLE);
            foreach (var each in tasks)
            {
                // Each task is cast to Task to read DailyTaskTemplateId; tasks without one are
                // skipped and get no button.
                var task = each as Task;
                if (task.DailyTaskTemplateId != null)
                {
                    if (UnityEngine.GUILayout.Button("Remove:" + (string)task.DailyTaskTemplateId, DebugView.BUTTON_STYLE))
                    {
                        // Removal goes through a DebugCommand built from the original task object
                        // in the list.
                        var cmd = new DebugCommand(new RemoveTaskVariation(each));
                        cmd.Execute();
                    }
                }
            }
        }
        #endregion
    }
}
