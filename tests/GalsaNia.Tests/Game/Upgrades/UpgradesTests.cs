using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Modules.Upgrades.Scripts;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Modules.Villagers.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Tests.Game.ContextMenus;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Upgrades
{
    /// <summary>
    /// A building's upgrade, started with the builder villager as the upgrade popup's button does,
    /// finished through the pin the building shows once its time is up.
    /// </summary>
    [Collection("UnityHost")]
    public class UpgradesTests : GameRun
    {
        [Fact]
        public void The_builder_upgrades_the_workshop_for_its_price_and_finishes_when_the_time_is_up()
        {
            var workshop = Start(false);
            var builder = Builder();

            workshop.StartUpgrade(workshop.GetNextPossibleUpgrade(), builder);
            Flush();
            Assert.True(RunUntil(() => Sent("startUpgrade") != null));
            var started = Sent("startUpgrade");
            Assert.Equal(new[] { 14, 13 }, new[] { (int)started["cell_x"], (int)started["cell_y"] });
            Assert.Equal(400u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.Equal(3, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("stone"));
            Assert.Equal("workshop_2", builder.AssignedUpgrade);

            var pins = workshop.Owner.GetModule<PinModule>();
            Assert.True(RunUntil(() => pins.ActivePins.Any(p => p.PinType == "finishUpgrade"), 300, 0.5f));
            pins.PinClicked(pins.ActivePins.Single(p => p.PinType == "finishUpgrade"));
            Flush();
            Assert.True(RunUntil(() => Sent("finishUpgrade") != null));
            Assert.Equal(2, workshop.CurrentStage);
            Assert.Null(builder.AssignedUpgrade);
            var finished = Sent("finishUpgrade");
            Assert.Equal(new[] { 26, 26 }, new[] { (int)finished["cell_x"], (int)finished["cell_y"] });
        }

        [Fact]
        public void Without_the_stones_the_upgrade_is_refused_and_nothing_is_paid()
        {
            var workshop = Start(true);

            workshop.StartUpgrade(workshop.GetNextPossibleUpgrade(), Builder());
            Flush();
            RunUntil(() => false, 30);

            Assert.Null(workshop.GetCurrentUpgrade());
            Assert.Null(Builder().AssignedUpgrade);
            Assert.Equal(504u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.Equal(1, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("stone"));
            Assert.Null(Sent("startUpgrade"));
            Assert.IsType<ShowErrorMessage>(Of<ShowPopupMessage>().Single());
        }

        [Fact]
        public void The_builders_menu_opens_the_upgrade_window_whose_entry_and_popup_start_the_workshops_next_upgrade()
        {
            var workshop = Start(false);
            var menu = Tap.On(Builder().Owner);
            Assert.IsType<VillagerContextMenu>(menu);
            Tap.Press(menu, "produktionsfenster");
            var window = Shown<UpgradeWindow>();
            var entry = window.GetComponentsInChildren<UpgradeViewModel>().Single(v => v.Upgrade != null);
            Assert.Same(workshop.GetNextPossibleUpgrade(), entry.Upgrade);

            entry.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

            var start = (StartUpgradeNotificationData)Of<ShowPopupMessage>().Single(p => p.PopupType == typeof(StartUpgradeNotification)).Data;
            Assert.Same(workshop, start.UpgradeModule);
            Assert.Same(Builder(), start.Builder);

            Popups.Click("BuyButton");
            Flush();
            Assert.True(RunUntil(() => Sent("startUpgrade") != null));
            Assert.Equal("workshop_2", Builder().AssignedUpgrade);
        }

        private VillagerBuilderModule Builder()
        {
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                .Single(v => v.HasModule<VillagerBuilderModule>()).GetModule<VillagerBuilderModule>();
        }

        /// <summary>
        /// Starts the game with the data's workshop at stage 1, whose next stage costs 100 coins and
        /// 2 stones, the builder villager, whose house is the world's spawn point house_builder, and
        /// the data's 5 stones in the inventory, of which 4 are sold to the trader if asked; returns
        /// the workshop's upgrades.
        /// </summary>
        private UpgradeModule Start(bool sellStones)
        {
            Assert.True(RunUntil(() => Sent("updateParkSimulation") != null));
            if (sellStones)
            {
                var stones = ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("stone");
                ServiceLocator.Instance.GetService<GalsaNia.Quatatia.Modules.Trader.ITraderManager>()
                    .SellItem(stones.Item.ProductTemplate.GetExtensionData<GalsaNia.Quatatia.Modules.Shop.IShopItem>(), 4, stones);
            }
            var workshop = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS).Single();
            // The workshop's prefab marks where the builder stands while working.
            Assert.True(RunUntil(() => workshop.GetModule<EntityInteractionModule>().InteractionPoints != null));
            return workshop.GetModule<UpgradeModule>();
        }

        private static void Flush()
        {
            ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
        }

        private JObject Sent(string command)
        {
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
