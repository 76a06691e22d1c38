/*
 * Shows one achievement slot: the current level title, the task of the next level, a progress bar
 * and a trophy icon. Assigning Achievement calls Refresh. Assigning null hides the occupied state
 * and leaves the other widgets as they were. Title, Task, Progress and Trophy are optional and are
 * updated only when assigned, while OccupiedState is set on every call.
 */
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Achievements.ViewModels
{
    public class UserAchievementViewModel : ViewModelBehavior
    {
        private AchievementTask _achievement;

        public Text Title;
        public Text Task;
        public Image Trophy;
        public ProgressBar Progress;

        public GameObject OccupiedState;

        private ILocalization _loca;

        public UserAchievementViewModel()
        {
        }

        #region Properties

        public AchievementTask Achievement
        {
            get { return _achievement; }
            set
            {
                _achievement = value;
                Refresh();
            }
        }

        #endregion Properties

        protected override void registerServices()
        {
            base.registerServices();
            // Localization service, fetched when the services are registered.
            _loca = _serviceLocator.GetService<ILocalization>();
        }

        private void Refresh()
        {
            if (_achievement == null)
            {
                OccupiedState.SetActive(false);
                return;
            }
            OccupiedState.SetActive(true);
            if (Title != null && _achievement != null)
            {
                Title.text = _achievement.CurrentLevelTitle;
            }
            if (Task != null && _achievement != null)
            {
                // The task and the progress both come from the first condition of the next level
                // to earn, found by indexing ConditionsByLevel with NextAchievementLevel.
                Task.text = _achievement.ConditionsByLevel[_achievement.NextAchievementLevel][0].GetTaskText();
            }
            if (Progress != null && _achievement != null)
            {
                // While the task is unfinished, the bar shows that condition's Progress against
                // its Target, for example 3 of 10. Once it is fulfilled, the bar is full at 1 of 1
                // and shows the localized finished text instead of numbers.
                if (!_achievement.Fulfilled)
                {
                    Progress.ShowCustomProgressText = false;
                    Progress.MaxAmount = (_achievement.ConditionsByLevel[_achievement.NextAchievementLevel][0].Target);
                    Progress.CurrentAmount = (_achievement.ConditionsByLevel[_achievement.NextAchievementLevel][0].Progress);
                }
                else
                {
                    Progress.ShowCustomProgressText = true;
                    Progress.CustomProgressText = Loca.Get("achievement_finished");
                    Progress.MaxAmount = 1;
                    Progress.CurrentAmount = 1;
                }
            }
            if (Trophy != null && _achievement != null)
            {
                // The trophy shows the next level to earn, not the level already reached.
                Trophy.sprite = IconUtils.GetIcon("achievement_level_" + _achievement.NextAchievementLevel);
            }
        }

    }
}
