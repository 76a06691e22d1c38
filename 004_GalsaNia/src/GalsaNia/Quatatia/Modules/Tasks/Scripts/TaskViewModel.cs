/*
 * Shows one task: its title, its description, a reward header, a list of its conditions and a
 * sorted list of its visualizable redeem actions. Setting Task calls Refresh at once. Refresh
 * fills the texts and pushes data to two ListProviders that Init builds from ConditionConfig and
 * ActionConfig. Each provider's UpdateDelegate assigns one data item to its row view model. A null
 * task switches to placeholder texts, hides the reward title and empties both lists.
 */
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Tasks;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Tasks.Scripts
{
    public class TaskViewModel : ViewModelBehavior
    {
        public Text TaskTitle;
        public Text TaskDescription;
        public Text RewardTitle;

        public ListConfig ConditionConfig;
        protected ListProvider<ICondition, ConditionViewModel> _conditionProvider;

        public ListConfig ActionConfig;
        protected ListProvider<IVisualizableAction, ActionViewModel> _actionProvider;

        ITask _task;

        public ITask Task
        {
            get
            {
                return _task;
            }
            set
            {
                _task = value;
                Refresh();
            }
        }

        protected override void Init()
        {
            base.Init();

            // Each provider is built at most once and only when its config is set. If Task is set
            // before Init, Refresh still fills the texts but skips any list whose provider is
            // still null.
            if (_conditionProvider == null && ConditionConfig != null)
            {
                _conditionProvider = new ListProvider<ICondition, ConditionViewModel>(ConditionConfig) { UpdateDelegate = UpdateCondition };
            }

            if (_actionProvider == null && ActionConfig != null)
            {
                _actionProvider = new ListProvider<IVisualizableAction, ActionViewModel>(ActionConfig) { UpdateDelegate = UpdateAction };
            }
        }

        void UpdateCondition(ConditionViewModel comp, ICondition data)
        {
            comp.Condition = data;
        }

        void UpdateAction(ActionViewModel comp, IVisualizableAction data)
        {
            comp.Action = data;
        }

        protected virtual void Refresh()
        {
            // Every UI field is optional and null-checked, so a prefab may leave any of them
            // unassigned.
            if (Task == null)
            {
                // no task found show no task available
                if (TaskTitle != null)
                {
                    TaskTitle.text = Loca.Get("no_story_task_available_title");
                }

                if (TaskDescription != null)
                {
                    TaskDescription.text = Loca.Get("no_story_task_available_content");
                }

                if (RewardTitle != null)
                {
                    RewardTitle.gameObject.SetActiveWithCheck(false);
                }

                if (_conditionProvider != null)
                {
                    _conditionProvider.UpdateData(Enumerable.Empty<ICondition>());
                }

                if (_actionProvider != null)
                {
                    _actionProvider.UpdateData(Enumerable.Empty<IVisualizableAction>());
                }
            }
            else
            {
                if (TaskTitle != null)
                {
                    TaskTitle.text = Task.Name;
                }

                if (TaskDescription != null)
                {
                    TaskDescription.text = Task.Description;
                }

                if (RewardTitle != null)
                {
                    RewardTitle.gameObject.SetActiveWithCheck(true);
                }

                if (_conditionProvider != null)
                {
                    _conditionProvider.UpdateData(Task.Conditions);
                }

                UpdateActions();
            }
        }

        /// <summary>
        /// Virtual so derived views can change the action list; Refresh calls it only when Task is
        /// non-null.
        /// </summary>
        protected virtual void UpdateActions()
        {
            if (_actionProvider != null)
            {
                // Drops actions that aren't IVisualizableAction and sorts the rest ascending by
                // SortValue, e.g. values 3, 1, 2 are listed as 1, 2, 3. OrderBy is stable, so
                // equal values keep their RedeemInfo order.
                _actionProvider.UpdateData(Task.RedeemInfo.Actions
                    .Where(e => e is IVisualizableAction).Cast<IVisualizableAction>()
                    .OrderBy(e => e.SortValue)
                );
            }
        }
    }
}
