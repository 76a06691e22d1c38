/*
 * Opens the warehouse window from the menu and buys one more slot through its upgrade slot and the
 * confirm popup. It then checks the balance, the product manager's warehouse and the window
 * against each other.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.Warehouse
{
    /// <summary>
    /// The warehouse, opened from the menu: 4 slots (5 wood in the first), then the slot that buys
    /// one more for 10 diamonds (the player holds 20).
    /// </summary>
    [Collection("UnityHost")]
    public class WarehouseTests : GameRun
    {
        [Fact]
        public void The_warehouse_shows_its_slots_and_its_upgrade_slot_buys_one_more_for_10_diamonds()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickMenu("Warehouse");
            // Only view models bound to a slot count: the four storage slots plus the upgrade slot
            // at index 4.
            var slots = Shown<WarehouseWindow>().GetComponentsInChildren<WarehouseSlotViewModel>().Where(s => s.Slot != null).ToList();
            Assert.Equal(5, slots.Count);
            Assert.Equal("5x", Text(slots[0], "Count"));
            Assert.Equal("10", Text(slots[4], "Price/Amount"));

            slots[4].Toggle.isOn = true;
            Popups.Click(0);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "expandWarehouse"), 600, 0.1f));

            // 20 diamonds minus the price of 10 leaves 10.
            Assert.Equal(10u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Premium));
            Assert.Equal(5, ServiceLocator.Instance.GetService<IProductManager>().GetWarehouse().Slots.Count());
            // The model now holds 5 storage slots, while the window shows 6 bound view models:
            // those 5 plus the upgrade slot again.
            Assert.Equal(6, Shown<WarehouseWindow>().GetComponentsInChildren<WarehouseSlotViewModel>().Count(s => s.Slot != null));
        }
    }
}
