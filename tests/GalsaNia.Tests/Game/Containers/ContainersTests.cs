using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using Xunit;

namespace GalsaNia.Tests.Game.Containers
{
    /// <summary>
    /// The data's two crates: a tapped crate is walked to and kicked open (the kick animation's
    /// event lands the hit); its loot drops into the park, where a click picks it up, and the player
    /// walks on to the next crate. Each drop takes one from the loot table's stock (a stock of 1 a
    /// day), so the second crate drops nothing.
    /// </summary>
    [Collection("UnityHost")]
    public class ContainersTests : GameRun
    {
        [Fact]
        public void A_tapped_crate_is_kicked_open_and_its_loot_picked_up_then_the_player_walks_on_to_the_next()
        {
            Assert.True(RunUntil(() => Sent("updateParkSimulation") != null));

            Kick(Crate("5a0000000000000000000601"));
            var loot = ProductsInParkManager.Instance.GetComponentsInChildren<ProductInPark>().Single();
            ProductsInParkManager.Instance.OnPointerClick(new PointerEventData(null) { pointerEnter = loot.gameObject });
            Assert.True(RunUntil(() => Sent("collectProductInPark") != null, 600, 0.1f));

            var opened = Sent("openContainer");
            Assert.Equal(new object[] { "5a0000000000000000000601", "stone", 2 },
                new object[] { (string)opened["container_id"], (string)opened["loot"][0]["loot_id"], (int)opened["loot"][0]["amount"] });
            Assert.Equal((string)opened["dropped_random_loot"][0]["_id"], (string)Sent("collectProductInPark")["dropped_product_ids"][0]);
            Assert.Equal(7, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("stone"));

            Kick(Crate("5a0000000000000000000602"));
            Assert.Empty(ProductsInParkManager.Instance.GetComponentsInChildren<ProductInPark>());
            var lootTables = (LootManager)ServiceLocator.Instance.GetService<ILootManager>();
            Assert.Equal(0, lootTables.CurrentLootTables.Single(t => t.LootTableId == "crate_loot").Loot["stone"]);
        }

        /// <summary>
        /// Taps the crate's view once it and the player show, and runs until the player has walked
        /// there and kicked it open.
        /// </summary>
        internal static void Kick(ContainerDataProvider crate)
        {
            ContextMenus.Tap.On(crate.Owner);
            for (int frame = 0; frame < 800 && !crate.Data.open; frame++)
            {
                UnityHost.Step(0.05f);
            }
            Assert.True(crate.Data.open);
        }

        /// <summary>The park's crate of that id.</summary>
        internal static ContainerDataProvider Crate(string id)
        {
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.CONTAINERS)
                .Select(e => e.GetModule<ContainerDataProvider>()).Single(c => (string)c.Id == id);
        }

        private JObject Sent(string command)
        {
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
