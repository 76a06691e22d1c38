/*
 * Carries the data for an achievement tooltip: the task to show, the trigger that opened it, and a
 * fixed prefab name that the tooltip system receives through IToolTipConfig.
 */
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.ToolTips;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Achievements.Tooltip
{
    public class UserAchievmentToolTipConfig : IToolTipConfig
    {
        public UserAchievmentToolTipConfig(AchievementTask item, BaseToolTipTrigger trigger)
        {
            Item = item;
            Trigger = trigger;
        }

        #region IToolTipConfig

        public string PrefabName
        {
            get
            {
                return "UserAchievmentToolTip";
            }
        }

        public BaseToolTipTrigger Trigger { get; private set; }

        #endregion IToolTipConfig

        public AchievementTask Item { get; set; }
    }
}
