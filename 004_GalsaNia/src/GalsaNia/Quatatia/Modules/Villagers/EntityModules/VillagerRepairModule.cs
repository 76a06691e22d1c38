/*
 * Adds one repair button, with priority -4, to the villager's context menu while the advisor's
 * data is unlocked and the Repairer profession is unlocked. Clicking publishes a Navigate message
 * that shows the repair window with overlay, balance and inventory, without hiding the context
 * menu.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules {
    public class VillagerRepairModule : VillagerProfessionModule {
        private IMessageBus _bus;

        public VillagerRepairModule(VillagerDataProvider dataProvider, IMessageBus bus) : base(dataProvider, VillagerProfession.Repairer) {
            _bus = bus;
        }

        protected override IEnumerable<ContextMenuButtonConfig> GetContextMenuButtons() {
            // Advisor state is read from the static AdvisorModule.Instance each time the buttons
            // are built.
            if (GalsaNia.Quatatia.Modules.Advisor.AdvisorModule.Instance.Data.Unlocked) {
                ContextMenuButtonConfig config = new ContextMenuButtonConfig();
                config.Icon = "icon_repair";
                config.ToolTip = Loca.Get("tooltip_open_repair");
                config.CloseOnClick = false;
                config.ClickDelegate = OnRepairClicked;
                config.Priority = -4;
                yield return config;
            }
        }

        private void OnRepairClicked(ContextMenuButton button) {
            _bus.Publish(new Navigate(this, typeof(RepairWindow), NavigateAction.Show, WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowInventory) { HideContextMenu = false });
        }
    }
}
