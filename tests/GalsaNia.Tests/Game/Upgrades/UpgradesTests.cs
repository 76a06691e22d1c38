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
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Tests.Game.ContextMenus;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Upgrades
{
    /// <summary>
    /// A building's upgrade, started from the builder's menu through the upgrade window and its
    /// popup, finished through the pin the building shows once its time is up.
    /// </summary>
    [Collection("UnityHost")]
    public class UpgradesTests : GameRun
    {
        [Fact]
        public void The_builder_upgrades_the_workshop_for_its_price_and_finishes_when_the_time_is_up()
        {
            var workshop = Start(5);
            var builder = Builder();
            var start = OpenStartPopup(workshop);
            Assert.Same(builder, start.Builder);

            Popups.Click("BuyButton");
            Assert.True(RunUntil(() => Sent("startUpgrade") != null, 600, 0.1f));
            var started = Sent("startUpgrade");
            Assert.Equal(new[] { 14, 13 }, new[] { (int)started["cell_x"], (int)started["cell_y"] });
            Assert.Equal(400u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.Equal(3, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("stone"));
            Assert.Equal("workshop_2", builder.AssignedUpgrade);

            System.Func<Pin> finish = () => Object.FindObjectsOfType<Pin>().FirstOrDefault(p => p.PinType == "finishUpgrade" && p.gameObject.activeInHierarchy);
            Assert.True(RunUntil(() => finish() != null, 300, 0.5f));
            finish().GetComponent<Button>().onClick.Invoke();
            Assert.True(RunUntil(() => Sent("finishUpgrade") != null, 600, 0.1f));
            Assert.Equal(2, workshop.CurrentStage);
            Assert.Null(builder.AssignedUpgrade);
            var finished = Sent("finishUpgrade");
            Assert.Equal(new[] { 26, 26 }, new[] { (int)finished["cell_x"], (int)finished["cell_y"] });
        }

        [Fact]
        public void Without_the_stones_the_upgrade_popup_offers_no_buy_and_nothing_is_paid()
        {
            var workshop = Start(1);

            OpenStartPopup(workshop);

            Assert.False(Popups.Shown.transform.Find("BuyButton").GetComponent<Button>().interactable);
            Assert.Null(workshop.GetCurrentUpgrade());
            Assert.Equal(500u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
        }

        /// <summary>
        /// Taps the builder, presses its menu's upgrade button and the upgrade window's entry of the
        /// workshop's next upgrade; returns the data of the start popup it shows.
        /// </summary>
        private StartUpgradeNotificationData OpenStartPopup(UpgradeModule workshop)
        {
            var menu = Tap.On(Builder().Owner);
            Assert.IsType<VillagerContextMenu>(menu);
            Tap.Press(menu, "produktionsfenster");
            var entry = Shown<UpgradeWindow>().GetComponentsInChildren<UpgradeViewModel>().Single(v => v.Upgrade != null);
            Assert.Same(workshop.GetNextPossibleUpgrade(), entry.Upgrade);

            entry.GetComponent<Button>().onClick.Invoke();

            var start = (StartUpgradeNotificationData)Of<ShowPopupMessage>().Single(p => p.PopupType == typeof(StartUpgradeNotification)).Data;
            Assert.Same(workshop, start.UpgradeModule);
            return start;
        }

        private VillagerBuilderModule Builder()
        {
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                .Single(v => v.HasModule<VillagerBuilderModule>()).GetModule<VillagerBuilderModule>();
        }

        /// <summary>
        /// Starts the game with the data's workshop at stage 1, whose next stage costs 100 coins and
        /// 2 stones, the builder villager, whose house is the world's spawn point house_builder, and
        /// the given stones in the inventory; returns the workshop's upgrades.
        /// </summary>
        private UpgradeModule Start(int stones)
        {
            foreach (JObject slot in _host.Server.Data["users"]["accounts"][0]["profile"]["inventory"]["slots"])
            {
                if (slot["item"] is JObject && (string)slot["item"]["product_id"] == "stone")
                {
                    slot["item"]["count"] = stones;
                }
            }
            Assert.True(RunUntil(() => Sent("updateParkSimulation") != null));
            var workshop = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS).Single();
            // The workshop's prefab marks where the builder stands while working.
            Assert.True(RunUntil(() => workshop.GetModule<EntityInteractionModule>().InteractionPoints != null));
            return workshop.GetModule<UpgradeModule>();
        }

        private JObject Sent(string command)
        {
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
