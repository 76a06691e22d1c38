/*
 * Adds one shop button to the colour-shop villager's context menu. The button appears only while
 * the advisor's data is unlocked and the base class finds the ColorShop profession unlocked.
 * Clicking publishes a Navigate message that shows the pattern shop window with overlay, balance
 * and inventory, without hiding the context menu.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Items.Patterns.Scripts;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules {
    public class VillagerColorShopModule : VillagerProfessionModule {
        private IMessageBus _bus;

        public VillagerColorShopModule(VillagerDataProvider dataProvider, IMessageBus bus) : base(dataProvider, VillagerProfession.ColorShop) {
            _bus = bus;
        }

        protected override IEnumerable<ContextMenuButtonConfig> GetContextMenuButtons() {
            if (GalsaNia.Quatatia.Modules.Advisor.AdvisorModule.Instance.Data.Unlocked) {
                ContextMenuButtonConfig config = new ContextMenuButtonConfig();
                config.Icon = "shop";
                config.ToolTip = Loca.Get("tooltip_open_shop");
                config.CloseOnClick = false;
                config.ClickDelegate = OnColorShopClicked;
                // Uses the same priority, -3, as the shopkeeper's shop button.
                config.Priority = -3;
                yield return config;
            }
        }

        private void OnColorShopClicked(ContextMenuButton button) {
            _bus.Publish(new Navigate(this, typeof(PatternShopWindow), NavigateAction.Show, WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowInventory) { HideContextMenu = false });
        }
    }
}
