/*
 * Extends TaskViewModel for challenge tasks. It splits the redeem actions into featured ones,
 * shown in their own list, and plain ones, shown in the base action list. It also shows a progress
 * bar with the summed condition progress while the task cannot yet be fulfilled. A countdown is
 * refreshed on each timer tick and reads "Done" once no seconds remain. Init plays a looping
 * ticking sound and starts the timer.
 */
using System;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Services;
using UnityEngine.UI;
using Alvario.Modules.Payment;

namespace GalsaNia.Quatatia.Modules.Tasks.Scripts
{
    public class ChallengeViewModel : TaskViewModel
    {
        public ProgressBar ProgressBar;
        public Text CountdownLabel;
        public Text ProgressRightLabel;
        public ListConfig FeaturedActionsConfig;

        private ListProvider<IVisualizableAction, ActionViewModel> _featuredActionsProvider;     

        public ChallengeViewModel() {
        }

        protected override void Init()
        {
            base.Init();

            // The featured list provider is created on the first Init only, and later Init calls
            // reuse it.
            if (_featuredActionsProvider==null)
            {
                _featuredActionsProvider = new ListProvider<IVisualizableAction, ActionViewModel>(FeaturedActionsConfig)
                {
                    UpdateDelegate = UpdateFeatured
                };
            }

            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("clock_ticking_loop");

            StartTimer(1f);
        }

        private void UpdateFeatured(ActionViewModel comp, IVisualizableAction data)
        {
            comp.Action = data;
        }

        protected override void Refresh()
        {
            base.Refresh();

            // Without a task, the bar and countdown are hidden, and the featured and regular lists
            // are not updated.
            if (Task == null)
            {
                if (ProgressBar != null)
                {
                    ProgressBar.gameObject.SetActive(false);
                }

                if (CountdownLabel != null)
                {
                    CountdownLabel.gameObject.SetActive(false);
                }

                return;
            }

            if (ProgressBar != null)
            {
                // Once the task may be fulfilled, the bar and its label are hidden, since there is
                // no progress left to show.
                if (Task.MayFulfill())
                {
                    ProgressBar.gameObject.SetActive(false);

                    if (ProgressRightLabel != null)
                    {
                        ProgressRightLabel.gameObject.SetActive(false);
                    }
                }
                else
                {
                    ProgressBar.gameObject.SetActive(true);

                    // Progress is summed over all conditions. For example, conditions at 3/5 and
                    // 1/2 give a bar at 4 of 7.
                    float totalTarget = 0f;
                    float totalProgress = 0f;

                    foreach (var condition in Task.Conditions)
                    {
                        totalProgress += condition.Progress;
                        totalTarget += condition.Target;
                    }

                    ProgressBar.MaxAmount = totalTarget;
                    ProgressBar.MinAmount = 0;
                    ProgressBar.CurrentAmount = totalProgress;

                    if (ProgressRightLabel != null)
                    {
                        ProgressRightLabel.gameObject.SetActive(true);
                        // The label text comes from a key built from the template id, so id 12
                        // reads "challenge_12_progress_text".
                        ProgressRightLabel.text = Loca.Get("challenge_" + Task.TaskTemplateId + "_progress_text");
                    }
                }
            }

            // These run whenever a task is set, even when ProgressBar is not assigned.
            UpdateFeaturedActions();
            RefreshTime();
        }

        private void UpdateFeaturedActions()
        {
            // Only actions marked FeaturedType.Featured are listed here, sorted by ascending
            // SortValue.
            _featuredActionsProvider.UpdateData(Task.RedeemInfo.Actions.Where(a => a is IVisualizableAction && (a as IVisualizableAction).Featured==FeaturedType.Featured).Cast<IVisualizableAction>().OrderBy(e => e.SortValue));
        }

        protected override void UpdateActions()
        {
            // Overrides the base list to show only actions with FeaturedType.None, so featured
            // rewards are not listed twice.
            _actionProvider.UpdateData(Task.RedeemInfo.Actions.Where(a => a is IVisualizableAction && (a as IVisualizableAction).Featured == FeaturedType.None).Cast<IVisualizableAction>().OrderBy(e => e.SortValue));
        }

        private void RefreshTime()
        {
            if (CountdownLabel != null && Task != null)
            {
                CountdownLabel.gameObject.SetActive(true);

                // At zero or negative remaining seconds, the label shows the fixed text "Done"
                // instead of a formatted time span.
                if (Task.ChallengeExpirationTime.GetRemainingSeconds() > 0)
                {
                    CountdownLabel.text = DateUtils.timeSpanString(Task.ChallengeExpirationTime.GetRemainingSeconds());
                }
                else
                {
                    CountdownLabel.text = "Done";
                }
            }
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            // Only the countdown updates each tick. Progress and the action lists change only on
            // Refresh.
            RefreshTime();
        }
    }
}
