/*
 * Drives one carrot field through its whole cycle with the helpers of CarrotField and Tap. A seed
 * is planted at 21,22 and the field is watered. The game then runs until the field has grown, a
 * tap harvests it, and a click on the dropped carrots collects them. Between steps the test checks
 * the inventory, statistics, energy, XP and park drops, and at the end the order of the commands
 * the test server received.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Tests.Game.ContextMenus;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace GalsaNia.Tests.Game.Agriculture
{
    /// <summary>A carrot field planted, watered and harvested in the running game; its carrots collected.</summary>
    [Collection("UnityHost")]
    public class AgricultureTests : GameRun
    {
        [Fact]
        public void A_field_is_planted_watered_and_harvested_and_a_tap_collects_its_carrots_into_the_inventory_bar()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));

            PlantDataProvider field = CarrotField.Plant(21, 22);
            Assert.Equal(1, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("seed_carrot"));
            Assert.Equal(1f, ServiceLocator.Instance.GetService<IStatistics>().GetStatValue("plants_planted"));

            CarrotField.Water(field);
            // One watering leaves the field needing no more water, after which it starts growing.
            Assert.Equal(0, field.Data.RequiredWater);

            Assert.True(RunUntil(() => field.CompletionTime.GetRemainingSeconds() <= 0, 2000));
            Tap.On(field.Owner);

            // Energy 17 and XP 6 follow from the field's data, starting from a full 20 energy and
            // no XP: 1 energy and 1 XP for the field, then 2 energy and 5 XP for its harvest.
            Assert.Equal(17f, ServiceLocator.Instance.GetService<IEnergyManager>().EnergyData.CurrentEnergy);
            Assert.Equal(6, ServiceLocator.Instance.GetService<IUserLevelProvider>().Level.Xp);
            Assert.Empty(CarrotField.Fields);
            var dropped = ServiceLocator.Instance.GetService<IInstanceManager>().Current.ParkManager.ParkData.ProductsInPark.Single();
            Assert.Equal(new object[] { "carrot", 2, 21, 22 }, new object[] { dropped.ProductId, dropped.Amount, dropped.CellX, dropped.CellY });
            Assert.True(RunUntil(() => Object.FindObjectOfType<ProductInPark>() != null, 5));
            var shown = Object.FindObjectOfType<ProductInPark>();
            Assert.Equal("2", shown.AmountLabel.text);

            ProductsInParkManager.Instance.OnPointerClick(new PointerEventData(EventSystem.current) { pointerEnter = shown.Icon.gameObject });
            // The condition is never true, so this only runs the game for its whole budget, long
            // enough for the collected carrots to leave the park; the result is ignored.
            RunUntil(() => false, 10);

            Assert.Null(Object.FindObjectOfType<ProductInPark>());
            var slot = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(v => v.Slot.Item != null && v.Slot.Item.ProductId == "carrot");
            Assert.Equal("2x", slot.CountLabel.text);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "collectProductInPark"), 600, 0.1f));
            // Commands the game sends on its own are filtered out, so the list holds only the
            // field's commands, in the order they were sent.
            Assert.Equal(new[] { "createPlant", "waterPlant", "harvestPlant", "removePlant", "collectProductInPark" },
                _host.Server.ExecutedCommands.Select(c => (string)c["command_name"]).Where(n => n != "updateParkSimulation" && n != "getNotifications" && n != "setTriggerExecuted"));
        }
    }
}
