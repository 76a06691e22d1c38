/*
 * Shows a tooltip describing a bulletin point's type: the config carries the point's view model
 * and its trigger, and SetData turns the type into a localization key.
 */
#region

using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.InfoBulletin.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine.UI;




#endregion

namespace GalsaNia.Quatatia.Modules.Inventory.ToolTip
{
    public class InfoBulletinToolTip : BaseToolTipView<InfoBulletinToolTipConfig>
    {
        /// <summary>
        ///   Data
        /// </summary>
        public Text InfoText;

        public override void SetData(InfoBulletinToolTipConfig data)
        {
            // The enum name is lower-cased, so BulletinType.NewMail reads
            // tooltip_bulletin_newmail_description.
            InfoText.text = Loca.Get("tooltip_bulletin_" + data.ViewModel.Data.Key.ToString().ToLower() + "_description");
        }
    }

    public class InfoBulletinToolTipConfig : IToolTipConfig
    {
        public InfoBulletinToolTipConfig(InfoBulletinPointViewModel viewModel, BaseToolTipTrigger trigger)
        {
            ViewModel = viewModel;
            Trigger = trigger;
        }

        public string PrefabName
        {
            get
            {
                return "InfoBulletinToolTip";
            }
        }

        public BaseToolTipTrigger Trigger { get; private set; }

        public InfoBulletinPointViewModel ViewModel { get; set; }
    }
}
