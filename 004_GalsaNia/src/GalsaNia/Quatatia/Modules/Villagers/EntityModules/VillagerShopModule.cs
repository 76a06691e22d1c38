/*
 * Shopkeeper profession module whose context menu button opens the shop window for this villager
 * and shows a count of new items. Both the count and the window depend on the building's upgrade
 * stage, read from the owner's VillagerBuildingModule.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Level;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules {

    public class VillagerShopModule : VillagerProfessionModule {
        private IMessageBus _bus;
        private IServiceLocator _serviceLocator;

        public VillagerShopModule(VillagerDataProvider dataProvider, IMessageBus bus) : base(dataProvider, VillagerProfession.Shopkeeper) {
            _dataProvider = dataProvider;
            _bus = bus;
            _serviceLocator = ServiceLocator.Instance;
        }

        protected override IEnumerable<ContextMenuButtonConfig> GetContextMenuButtons() {
            if (GalsaNia.Quatatia.Modules.Advisor.AdvisorModule.Instance.Data.Unlocked) {
                ContextMenuButtonConfig config = new ContextMenuButtonConfig();
                config.Icon = "shop";
                config.ToolTip = Loca.Get("tooltip_open_shop");
                config.CloseOnClick = false;
                config.ClickDelegate = OnBuilderClicked;
                config.Priority = -3;

                // Keeps the items whose ValidSellers include this villager's template id; ordering
                // by MinLevel does not change the count.
                var _items = _serviceLocator.GetService<IShopManager>().GetItems().Where((e) => e.ValidSellers.Contains((string)_dataProvider.Template.Id)).OrderBy(e => e.MinLevel);
                // Counts items whose MinLevel equals the user's current level and whose
                // UpgradeStage is at most the building's stage. Example at level 5 and stage 1:
                // MinLevel 5 with UpgradeStage 1 counts, while UpgradeStage 2 or MinLevel 4 does
                // not.
                config.ShowNewItemsIndicator(_items.Where((i) => i.MinLevel == _serviceLocator.GetService<IUserLevelProvider>().Level.Level && !(Owner.GetModule<VillagerBuildingModule>().GetCurrentUpgradeStage() < i.UpgradeStage)).Count());
                yield return config;
            }
        }

        private void OnBuilderClicked(ContextMenuButton button) {
            var action = new ShopWindowAction((string)_dataProvider.Template.Id, Owner.GetModule<VillagerBuildingModule>().GetCurrentUpgradeStage());
            // Passes the template id and current stage to the shop window, leaves the context menu
            // shown and asks for merchant music.
            _bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowInventory, action) { HideContextMenu = false, Music = "merchant" });
        }
    }
}
