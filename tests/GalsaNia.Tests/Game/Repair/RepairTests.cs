/*
 * Checks the merchant's repair window. Start wears down the tool in the fake server's third
 * inventory slot to durability 4. It then waits for initialization and opens the window through
 * the repair villager's profession button. The first test drags the watering can into the repair
 * slot and clicks repair. It waits for repairItem and checks the durability and the coins. The
 * second test drags wood in and expects a refusal popup and a hidden price button.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.Repair
{
    /// <summary>
    /// The merchant's repair window: an item of the inventory bar dragged into its repair slot; the
    /// watering can (worn to 4 of 10) costs 20 coins.
    /// </summary>
    [Collection("UnityHost")]
    public class RepairTests : GameRun
    {
        [Fact]
        public void A_worn_watering_can_dragged_into_the_repair_slot_is_repaired_for_20_coins()
        {
            var repair = Start();

            // Slot finds the watering can by product, so its position in the bar does not matter
            // to the drag.
            Drag.Onto(Slot("watering_can"), repair.RepairSlot);
            // Once a wearing item is in the slot, its price button can be clicked.
            Assert.True(repair.PriceButtonWithIcon.GetComponent<GalsaNia.Scripts.UI.ButtonWithGraphic>().interactable);
            Click(repair, "RepairButton");
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "repairItem"), 600, 0.1f));

            // The repair restores durability to the full 10.
            Assert.Equal(10f, Slot("watering_can").Slot.Item.GetExtensionData<IRepearable>().Durability);
            // 500 starting coins less the 20-coin repair leaves 480.
            Assert.Equal(480u, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
        }

        [Fact]
        public void An_item_that_does_not_wear_is_refused_by_the_repair_window()
        {
            var repair = Start();
            // Before anything is dropped, the description asks for an item.
            Assert.Equal("add_item_to_repair", Text(repair, "Description"));

            Drag.Onto(Slot("wood"), repair.RepairSlot);

            // Single also proves that the refusal is the only popup published.
            Assert.Equal("item_not_repairable", ((StandardNotificationData)Of<ShowPopupMessage>().Single().Data).Content);
            Assert.False(repair.PriceButtonWithIcon.activeSelf);
        }

        private RepairWindow Start()
        {
            // The server data is edited before the game is run, so the loaded profile already
            // carries the lowered durability; slot index 2 is taken to hold the watering can.
            _host.Server.Data["users"]["accounts"][0]["profile"]["inventory"]["slots"][2]["item"]["tool_info"]["durability"] = 4;
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickProfession<VillagerRepairModule>();
            return Shown<RepairWindow>();
        }

        private static InventorySlotViewModel Slot(string product)
        {
            // Empty slots have a null Item, which is checked first; Single throws if the product
            // fills more than one slot.
            return InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot.Item != null && s.Slot.Item.ProductId == product);
        }
    }
}
