using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.Repair
{
    /// <summary>The repair window; the player's inventory holds wood, which wears not.</summary>
    [Collection("UnityHost")]
    public class RepairTests : GameRun
    {
        [Fact]
        public void An_item_that_does_not_wear_is_refused_by_the_repair_window()
        {
            _host.Server.Data["users"]["accounts"][0]["profile"]["inventory"]["slots"][0]["item"] = new JObject { ["product_id"] = "wood", ["count"] = 3 };
            _host.Server.Data["users"]["accounts"][0]["profile"]["advisor"]["unlocked"] = true;
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickProfession<VillagerRepairModule>();
            var repair = Shown<RepairWindow>();
            Assert.Equal("add_item_to_repair", Text(repair, "Description"));

            // As the repair slot's drop handler (DropToolHandler, action SetItemToRepair) hands the dropped slot on.
            repair.SetItemToRepair(ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("wood"));

            Assert.Equal("item_not_repairable", ((StandardNotificationData)Of<ShowPopupMessage>().Single().Data).Content);
            Assert.False(repair.PriceButtonWithIcon.activeSelf);
        }

        [Fact]
        public void A_worn_watering_can_whose_repair_the_coins_do_not_pay_is_not_offered_for_repair()
        {
            var profile = _host.Server.Data["users"]["accounts"][0]["profile"];
            profile["advisor"]["unlocked"] = true;
            profile["balance"]["balance_default"] = 10;
            profile["inventory"]["slots"][2]["item"]["tool_info"]["durability"] = 4;
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickProfession<VillagerRepairModule>();
            var repair = Shown<RepairWindow>();

            repair.SetItemToRepair(ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("watering_can"));

            Assert.True(repair.PriceButtonWithIcon.activeSelf);
            Assert.Equal("cant_afford_gold_repair", Text(repair, "Description"));
            Assert.False(repair.PriceButtonWithIcon.GetComponent<GalsaNia.Scripts.UI.ButtonWithGraphic>().interactable);
        }
    }
}