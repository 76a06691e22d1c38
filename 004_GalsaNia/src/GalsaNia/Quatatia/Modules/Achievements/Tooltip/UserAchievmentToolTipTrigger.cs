/*
 * Opens the achievement tooltip for whatever task the linked UserAchievementViewModel currently
 * shows, and passes itself as the trigger in the new config.
 */
using GalsaNia.Quatatia.Modules.Achievements.ViewModels;
using GalsaNia.Quatatia.Modules.ToolTips;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Achievements.Tooltip
{
    public class UserAchievmentToolTipTrigger : BaseToolTipTrigger
    {
        public UserAchievementViewModel Item;

        public UserAchievmentToolTipTrigger()
        {

        }

        protected override bool MayTrigger()
        {
            // An empty slot, with no task assigned, opens no tooltip.
            return Item.Achievement != null;
        }

        protected override void CreateToolTip(Vector2 position)
        {
            ToolTipManager.Instance.ShowToolTip(new UserAchievmentToolTipConfig(Item.Achievement, this), position);
        }

    }
}
