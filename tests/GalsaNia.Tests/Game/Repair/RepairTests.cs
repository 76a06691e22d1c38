using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using Newtonsoft.Json.Linq;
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
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            // As the repairer villager's button (VillagerRepairModule) opens it.
            Open(this, typeof(RepairWindow));
            var repair = Shown<RepairWindow>();
            Assert.Equal("add_item_to_repair", Text(repair, "Description"));

            // As the repair slot's drop handler (DropToolHandler, action SetItemToRepair) hands the dropped slot on.
            repair.SetItemToRepair(ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("wood"));

            Assert.Equal("item_not_repairable", ((StandardNotificationData)Of<ShowPopupMessage>().Single().Data).Content);
            Assert.False(repair.PriceButtonWithIcon.activeSelf);
        }
    }
}
