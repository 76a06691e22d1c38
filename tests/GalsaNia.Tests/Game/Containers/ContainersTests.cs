using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using Xunit;

namespace GalsaNia.Tests.Game.Containers
{
    /// <summary>
    /// A crate opens when the player's hit lands (the kick animation's event calls OnHit); its loot
    /// drops into the park, where a click picks it up.
    /// </summary>
    [Collection("UnityHost")]
    public class ContainersTests : GameRun
    {
        [Fact]
        public void Opening_a_crate_drops_its_loot_which_the_player_picks_up()
        {
            var crate = Start(1);

            crate.OnHit(Vector3.zero);
            var loot = ProductsInParkManager.Instance.GetComponentsInChildren<ProductInPark>().Single();
            ProductsInParkManager.Instance.OnPointerClick(new PointerEventData(null) { pointerEnter = loot.gameObject });
            Flush();
            Assert.True(RunUntil(() => Sent("collectProductInPark") != null));

            Assert.True(crate.Data.open);
            var opened = Sent("openContainer");
            Assert.Equal(new object[] { "5a0000000000000000000601", "stone", 2 },
                new object[] { (string)opened["container_id"], (string)opened["loot"][0]["loot_id"], (int)opened["loot"][0]["amount"] });
            Assert.Equal((string)opened["dropped_random_loot"][0]["_id"], (string)Sent("collectProductInPark")["dropped_product_ids"][0]);
            Assert.Equal(7, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("stone"));
            Assert.Empty(ProductsInParkManager.Instance.GetComponentsInChildren<ProductInPark>());
        }

        [Fact]
        public void A_tapped_crate_is_walked_to_and_kicked_open()
        {
            var crate = Start(1);
            GameEntityComponent view = null;
            Assert.True(RunUntil(() => (view = Object.FindObjectsOfType<GameEntityComponent>().SingleOrDefault(c => c.GameEntity == crate.Owner)) != null
                && Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>() != null && Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>().Initialized));

            view.OnClicked(view.transform.position, Vector3.up);

            Assert.True(RunUntil(() => crate.Data.open, 600, 0.05f));
            Assert.Single(ProductsInParkManager.Instance.GetComponentsInChildren<ProductInPark>());
        }

        /// <summary>Each drop takes one from the table's stock (refilled to its limit each day); an emptied table drops nothing.</summary>
        [Theory]
        [InlineData(1, 1)]
        [InlineData(0, 0)]
        public void A_drop_uses_up_the_loot_tables_stock(int stock, int drops)
        {
            var crate = Start(stock);

            crate.OnHit(Vector3.zero);

            var loot = (LootManager)ServiceLocator.Instance.GetService<ILootManager>();
            Assert.Equal(0, loot.CurrentLootTables.Single(t => t.LootTableId == "crate_loot").Loot["stone"]);
            Assert.Equal(drops, ProductsInParkManager.Instance.GetComponentsInChildren<ProductInPark>().Length);
        }

        /// <summary>
        /// Starts the game with the data's wooden crate in the park, which opens without a key and
        /// always rolls the park's loot table crate_loot (2 stones a drop, a stock of 1 a day, here
        /// the given stock); returns it.
        /// </summary>
        private ContainerDataProvider Start(int stock)
        {
            var park = _host.Server.Data["parks"]["5a0000000000000000000001"];
            park["last_sim_update"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            park["loot_tables"][0]["loot"]["stone"] = stock;
            Assert.True(RunUntil(() => Sent("updateParkSimulation") != null));
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.CONTAINERS).Single()
                .GetModule<ContainerDataProvider>();
        }

        private static void Flush()
        {
            ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
        }

        private JObject Sent(string command)
        {
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
