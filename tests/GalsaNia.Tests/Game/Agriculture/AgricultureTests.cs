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
    /// <summary>A carrot field planted, watered and harvested in the running game.</summary>
    [Collection("UnityHost")]
    public class AgricultureTests : GameRun
    {
        [Fact]
        public void A_field_is_planted_watered_and_harvested()
        {
            Start(1);

            PlantDataProvider field = CarrotField.Plant(21, 22);
            Assert.Equal(1, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("seed_carrot"));
            Assert.Equal(1f, ServiceLocator.Instance.GetService<IStatistics>().GetStatValue("plants_planted"));

            CarrotField.Water(field);
            Assert.Equal(0, field.Data.RequiredWater);

            Assert.True(RunUntil(() => field.CompletionTime.GetRemainingSeconds() <= 0, 2000));
            Tap.On(field.Owner);

            Assert.Equal(17f, ServiceLocator.Instance.GetService<IEnergyManager>().EnergyData.CurrentEnergy);
            Assert.Equal(6, ServiceLocator.Instance.GetService<IUserLevelProvider>().Level.Xp);
            Assert.Empty(CarrotField.Fields);
            var dropped = ServiceLocator.Instance.GetService<IInstanceManager>().Current.ParkManager.ParkData.ProductsInPark.Single();
            Assert.Equal(new object[] { "carrot", 2, 21, 22 }, new object[] { dropped.ProductId, dropped.Amount, dropped.CellX, dropped.CellY });
            RunUntil(() => false, 16, 1f);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "removePlant")));
            Assert.Equal(new[] { "createPlant", "waterPlant", "harvestPlant", "removePlant" },
                _host.Server.ExecutedCommands.Select(c => (string)c["command_name"]).Where(n => n != "updateParkSimulation" && n != "getNotifications" && n != "setTriggerExecuted"));
        }

        /// <summary>The harvest drops its carrots in the park; a tap on them takes them into the HUD's inventory bar.</summary>
        [Fact]
        public void Harvested_carrots_show_in_the_park_and_a_tap_collects_them_into_the_inventory_bar()
        {
            // One seed: planting it frees the slot that the carrots go to.
            CarrotField.AddTo(_host.Server.Data, 1);
            _host.Server.Data["users"]["accounts"][0]["profile"]["inventory"]["slots"][0]["item"]["count"] = 1;
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            PlantDataProvider field = CarrotField.Plant(21, 22);
            CarrotField.Water(field);
            RunUntil(() => field.CompletionTime.GetRemainingSeconds() <= 0, 2000);

            field.EntityClicked(true);
            Assert.True(RunUntil(() => Object.FindObjectOfType<ProductInPark>() != null, 5));
            var shown = Object.FindObjectOfType<ProductInPark>();
            Assert.Equal("2", shown.AmountLabel.text);

            ProductsInParkManager.Instance.OnPointerClick(new PointerEventData(EventSystem.current) { pointerEnter = shown.Icon.gameObject });
            RunUntil(() => false, 10);

            Assert.Null(Object.FindObjectOfType<ProductInPark>());
            var slot = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(v => v.Slot.Item != null && v.Slot.Item.ProductId == "carrot");
            Assert.Equal("2x", slot.CountLabel.text);
        }

        /// <summary>
        /// A field with harvests left grows again and needs water anew; after its last harvest it
        /// is removed.
        /// </summary>
        [Theory]
        [InlineData(1, 0)]
        [InlineData(2, 1)]
        public void A_harvest_leaves_the_field_growing_again_while_harvests_remain(int harvests, int fieldsLeft)
        {
            Start(harvests);
            PlantDataProvider field = CarrotField.Plant(21, 22);
            CarrotField.Water(field);
            RunUntil(() => field.CompletionTime.GetRemainingSeconds() <= 0, 2000);

            field.EntityClicked(true);

            Assert.Equal(fieldsLeft, CarrotField.Fields.Count());
            Assert.Equal(harvests - 1, field.Data.RemainingHarvests);
            Assert.Equal(fieldsLeft, field.Data.RequiredWater);
        }

        private void Start(int harvests)
        {
            CarrotField.AddTo(_host.Server.Data, harvests);
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
        }
    }
}
