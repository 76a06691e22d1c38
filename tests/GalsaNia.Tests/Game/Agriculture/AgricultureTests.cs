using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User.Level;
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
            Assert.True(field.EntityClicked(true));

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
            GameHud.Lay();
        }
    }
}
