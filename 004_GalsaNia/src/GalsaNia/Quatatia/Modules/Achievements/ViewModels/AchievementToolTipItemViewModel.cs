/*
 * Renders one row of the achievement tooltip: a level's title, its progress text, a trophy icon, a
 * check mark and the level's visible actions. Setting Achievement or Level each calls Refresh,
 * which does nothing until both are set. The two setters can therefore be called in either order,
 * and the row fills in on the second one. Init creates the action list provider once from
 * ActionConfig.
 */
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Triggers.Actions;

namespace GalsaNia.Quatatia.Modules.Achievements.ViewModels
{
    public class AchievementToolTipItemViewModel : ViewModelBehavior
    {
        public Text Title;
        public Text ProgressText;

        public ListConfig ActionConfig;

        public GameObject CheckIcon;

        public Image TrophyIcon;

        protected ListProvider<IVisualizableAction, ActionViewModel> _actionProvider;

        private AchievementTask _achievement;
        /// <summary>
        /// -1 means no level has been assigned yet, and Refresh treats it as not ready.
        /// </summary>
        private int _level = -1;

        public AchievementToolTipItemViewModel()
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

        public int Level
        {
            get { return _level; }
            set
            {
                _level = value;
                Refresh();
            }
        }

        #endregion Properties

        protected override void Init()
        {
            base.Init();
            if (_actionProvider == null && ActionConfig != null)
            {
                _actionProvider = new ListProvider<IVisualizableAction, ActionViewModel>(ActionConfig);
                _actionProvider.UpdateDelegate = UpdateAction;
            }
        }

        public void Refresh()
        {
            if (_level == -1 || _achievement == null) return;
            Title.text = _achievement.GetTitleForAchievmentLevel(_level);
            // Only the first condition of the level supplies the progress text, so the level needs
            // at least one condition.
            ProgressText.text = _achievement.Template.AchievementLevels[_level].Conditions[0].GetProgressText();
            // The check shows for levels already passed, and for every level once the whole task
            // is fulfilled. For example, with NextAchievementLevel 2, levels 0 and 1 are checked
            // and level 2 is not.
            CheckIcon.SetActive(_level < _achievement.NextAchievementLevel || _achievement.Fulfilled);
            UpdateActions();
            if (TrophyIcon != null && _achievement != null)
            {
                // Icons are looked up by level index; for example, level 1 uses
                // "achievement_level_1".
                TrophyIcon.sprite = IconUtils.GetIcon("achievement_level_" + _level);
            }
        }

        private void UpdateActions()
        {
            if (_actionProvider != null)
            {
                // Only actions that implement IVisualizableAction are shown, in ascending
                // SortValue order; all others are dropped. If Init has not created the provider,
                // no actions are shown.
                _actionProvider.UpdateData(
                    _achievement.Template.AchievementLevels[_level].Actions.Where(e => e is IVisualizableAction)
                        .Cast<IVisualizableAction>()
                        .OrderBy(e => e.SortValue));
            }
        }

        private void UpdateAction(ActionViewModel comp, IVisualizableAction data)
        {
            comp.Action = data;
        }
    }
}
