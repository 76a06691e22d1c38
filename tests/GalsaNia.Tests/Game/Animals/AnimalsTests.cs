using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Animals.Production;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Tests.Game.ContextMenus;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Animals
{
    /// <summary>
    /// A chicken in the park's enclosure: fed one corn by its menu's feed button it produces for
    /// two seconds, then its production (3 XP and a roll on its loot table of 5 eggs, dropping 2)
    /// is collected by a tap.
    /// </summary>
    [Collection("UnityHost")]
    public class AnimalsTests : GameRun
    {
        [Fact]
        public void The_chicken_fed_by_its_menus_feed_button_produces_and_its_production_is_collected()
        {
            AnimalDataProvider chicken = Start();

            var menu = Tap.On(chicken.Owner);
            Assert.IsType<AnimalContextMenu>(menu);
            Tap.Press(menu);
            Assert.Equal(2, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("corn"));

            Assert.True(RunUntil(() => chicken.Data.CompletionTime.GetRemainingSeconds() <= 0, 2000));
            Tap.On(chicken.Owner);

            Assert.Null(chicken.Data.CompletionTime);
            Assert.Equal(3, ServiceLocator.Instance.GetService<IUserLevelProvider>().Level.Xp);
            var eggs = ServiceLocator.Instance.GetService<IInstanceManager>().Current.ParkManager.ParkData.ProductsInPark.Single();
            Assert.Equal(new object[] { "egg", 2, 28, 24 }, new object[] { eggs.ProductId, eggs.Amount, eggs.CellX, eggs.CellY });
            Assert.Equal(4, ((LootManager)ServiceLocator.Instance.GetService<ILootManager>()).CurrentLootTables.Single(t => t.LootTableId == "lt_chicken").Loot["egg"]);
            Assert.True(RunUntil(() => Sent("collectAnimal").Any(), 600, 0.1f));
            Assert.Equal("5a0000000000000000000401", (string)Sent("feedAnimal").Single()["animal_id"]);
            Assert.Equal("egg", (string)Sent("collectAnimal").Single()["loot"][0]["loot_id"]);
        }

        /// <summary>The game with the data's chicken in its park, its loot table and three corn in the inventory.</summary>
        private AnimalDataProvider Start()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            GameEntity chicken = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.ANIMALS).Single();
            return chicken.GetModule<AnimalDataProvider>();
        }

        private System.Collections.Generic.IEnumerable<JObject> Sent(string command)
        {
            return _host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == command);
        }
    }
}
