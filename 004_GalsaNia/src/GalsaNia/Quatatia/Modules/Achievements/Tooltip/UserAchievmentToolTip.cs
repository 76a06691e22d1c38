/*
 * Shows a tooltip that lists every level of one achievement task. SetData builds one
 * AchievementLevelData per entry in the task template's AchievementLevels array and passes the
 * list to a ListProvider, which is created once from AchievementListConfig. The provider calls
 * UpdateAchievement for each row, and that copies the task and the level index onto an
 * AchievementToolTipItemViewModel.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Achievements.ViewModels;
using GalsaNia.Quatatia.Modules.ToolTips;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace GalsaNia.Quatatia.Modules.Achievements.Tooltip
{
    public class UserAchievmentToolTip : BaseToolTipView<UserAchievmentToolTipConfig>
    {
        /// <summary>
        /// List layout for the level rows. When it is unassigned, no provider is created, so
        /// SetData builds the list but shows nothing.
        /// </summary>
        public ListConfig AchievementListConfig;

        protected ListProvider<AchievementLevelData, AchievementToolTipItemViewModel> _achievementProvider;


        public UserAchievmentToolTip()
        {

        }

		protected override void OnAwake()
		{
			base.OnAwake();
		}

		public override void SetData(UserAchievmentToolTipConfig data)
		{
            if (_achievementProvider == null && AchievementListConfig != null)
            {
                _achievementProvider = new ListProvider<AchievementLevelData, AchievementToolTipItemViewModel>(AchievementListConfig);
                _achievementProvider.UpdateDelegate = UpdateAchievement;
            }

            List<AchievementLevelData> achievementList = new List<AchievementLevelData>();

            // Level indexes run from 0 to Length-1, so a template with three levels gives rows for
            // indexes 0, 1 and 2.
            for (int i = 0; i < data.Item.Template.AchievementLevels.Length; i++)
            {
                achievementList.Add(new AchievementLevelData(data.Item, i));
            }

            if (_achievementProvider != null)
            {
                _achievementProvider.UpdateData(achievementList);
            }
		}

        private void UpdateAchievement(AchievementToolTipItemViewModel comp, AchievementLevelData data)
        {
            comp.Achievement = data.Achievement;
            comp.Level = data.Level;
        }

    }
}
