/*
 * Opens the bulletin tooltip for its point, passing the point's view model and itself as the
 * trigger.
 */
#region 

using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.InfoBulletin.Scripts;
using UnityEngine;

#endregion

namespace GalsaNia.Quatatia.Modules.Inventory.ToolTip
{
    public class InfoBulletinToolTipTrigger : BaseToolTipTrigger
    {
        /// <summary>
        ///   Data
        /// </summary>
        public InfoBulletinPointViewModel ViewModel;

        protected override bool MayTrigger()
        {
            // Only a point holding at least one provider may show a tooltip.
            return ViewModel.Data.Value.Count > 0;
        }

        protected override void CreateToolTip(Vector2 position)
        {
            ToolTipManager.Instance.ShowToolTip(new InfoBulletinToolTipConfig(ViewModel, this), position);
        }
    }
}
