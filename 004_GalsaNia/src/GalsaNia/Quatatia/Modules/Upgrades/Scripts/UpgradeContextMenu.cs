/*
 * Context menu for an entity with a running upgrade. It shows the upgrade's name and icon,
 * refreshes the remaining time every second, and closes itself once no time remains. DeInit
 * cancels the repeating refresh.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Upgrades.Scripts
{
    public class UpgradeContextMenu : ContextMenuBase
    {
        public Text Name;
        public Text Time;

        public Image Icon;

        VOUpgrade _upgrade;

        public override void Init()
        {
            base.Init();
            _upgrade = _entity.GetModule<UpgradeModule>().GetCurrentUpgrade();
            // Unity calls UpdateTime by name immediately and then every second until CancelInvoke
            // in DeInit.
            InvokeRepeating("UpdateTime", 0, 1);

            Name.text = _upgrade.Template.Translation;
            Icon.sprite = IconUtils.GetIcon(_upgrade.Template.Icon);
        }

        protected override void DeInit()
        {
            base.DeInit();
            CancelInvoke();
        }


        private void UpdateTime()
        {
            var remainingSeconds = _upgrade.CompletionTime.GetRemainingSeconds();
            Time.text = DateUtils.timeSpanString(remainingSeconds, false);

            // Zero or negative remaining time, including after an accelerate purchase, closes the
            // menu.
            if (remainingSeconds <= 0) // Finished
            {
                Close();
            }
        }
    }
}
