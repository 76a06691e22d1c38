using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using Xunit;

namespace GalsaNia.Tests.Game.Inventory
{
    /// <summary>
    /// Discarding from the inventory bar: a bench (10 in the slot) dragged onto a cell where it
    /// can't be built offers itself for discarding; the amount set on the popup's pager leaves the
    /// slot and goes to the server, and the popup's close button keeps the benches.
    /// </summary>
    [Collection("UnityHost")]
    public class DiscardTests : GameRun
    {
        [Fact]
        public void The_discard_popups_confirm_removes_the_chosen_amount_from_the_slot()
        {
            var bench = Drop();
            Popups.Click("AmountPager/Increase");
            Popups.Click("Confirm");
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "removeFromInventorySlot"), 600, 0.1f));

            var sent = _host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "removeFromInventorySlot");
            Assert.Equal(new object[] { "bench", 2 }, new object[] { (string)sent["product_id"], (int)sent["amount"] });
            Assert.Equal(8, bench.Slot.Item.Count);
        }

        [Fact]
        public void The_discard_popups_close_button_keeps_the_item()
        {
            var bench = Drop();
            Popups.Click("Close");

            Assert.True(RunUntil(() => !(Popups.Shown is DiscardProductNotification), 30, 0.1f));
            Assert.Equal(10, bench.Slot.Item.Count);
        }

        /// <summary>The bench dragged from the bar onto a cell where it can't be built.</summary>
        private InventorySlotViewModel Drop()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var bench = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot.Item != null && s.Slot.Item.ProductId == "bench");
            Drag.ToPark(bench, Park.PlacingTests.Point(22, 20));
            return bench;
        }
    }
}
