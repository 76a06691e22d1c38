using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.WebServices.Batches;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Inventory
{
    /// <summary>
    /// Discarding an inventory slot (5 wood) through its popup: the amount set on its pager leaves
    /// the slot and goes to the server.
    /// </summary>
    [Collection("UnityHost")]
    public class DiscardTests : GameRun
    {
        [Fact]
        public void The_discard_popups_confirm_removes_the_chosen_amount_from_the_slot()
        {
            _host.Server.Data["users"]["accounts"][0]["profile"]["inventory"]["slots"][0]["item"] = new JObject { ["product_id"] = "wood", ["count"] = 5 };
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var inventory = ServiceLocator.Instance.GetService<IInventoryManager>();

            var slot = inventory.GetSlotForProduct("wood");
            inventory.DiscardItemInSlot(slot, "wood");
            Popups.Click("AmountPager/Increase");
            Popups.Click("Confirm");
            ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "removeFromInventorySlot")));

            var sent = _host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "removeFromInventorySlot");
            Assert.Equal(new object[] { "wood", 2 }, new object[] { (string)sent["product_id"], (int)sent["amount"] });
            Assert.Equal(3, slot.Item.Count);
        }
    }
}
