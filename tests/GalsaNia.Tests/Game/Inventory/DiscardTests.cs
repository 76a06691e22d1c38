using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.WebServices.Batches;
using Xunit;

namespace GalsaNia.Tests.Game.Inventory
{
    /// <summary>
    /// Discarding from the inventory bar: a bench (10 in the slot) dragged onto a cell where it
    /// can't be built offers itself for discarding; the amount set on the popup's pager leaves the
    /// slot and goes to the server.
    /// </summary>
    [Collection("UnityHost")]
    public class DiscardTests : GameRun
    {
        [Fact]
        public void The_discard_popups_confirm_removes_the_chosen_amount_from_the_slot()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var bench = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot.Item != null && s.Slot.Item.ProductId == "bench");

            Drag.ToPark(bench, Park.PlacingTests.Point(22, 20));
            Popups.Click("AmountPager/Increase");
            Popups.Click("Confirm");
            ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "removeFromInventorySlot")));

            var sent = _host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "removeFromInventorySlot");
            Assert.Equal(new object[] { "bench", 2 }, new object[] { (string)sent["product_id"], (int)sent["amount"] });
            Assert.Equal(8, bench.Slot.Item.Count);
        }
    }
}
