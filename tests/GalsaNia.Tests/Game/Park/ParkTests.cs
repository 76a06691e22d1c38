using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Decoration.Scripts;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Tests.Game.ContextMenus;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Game.Park
{
    /// <summary>
    /// Decorations of the player's park: a bench product from the inventory builds a deco_bench.
    /// Placing runs below the drag mode (its walk and animation need the player's art), moving
    /// below the move mode, which the sources do not hold.
    /// </summary>
    [Collection("UnityHost")]
    public class ParkTests : GameRun
    {
        [Fact]
        public void A_bench_from_the_inventory_is_placed_moved_rotated_and_stored_again()
        {
            var slots = Start(new JObject { ["product_id"] = "bench", ["count"] = 1 }, null);
            var construction = ServiceLocator.Instance.GetService<IConstructionManager>();

            construction.ConstructFromInventory(slots[0], construction.GetPlanForObject("deco_bench"), Cell.GetCell(24, 22));
            var bench = Decorations.Single(e => e.Spatial.Cell == Cell.GetCell(24, 22));
            bench.Spatial.MoveTo(Cell.GetCell(25, 23));
            bench.Spatial.Rotation = 90;
            bench.GetModule<DecorationDataProvider>().CommitUpdate();
            var menu = Tap.On(bench);
            Assert.IsType<DecorationContextMenu>(menu);
            Tap.Press(menu);
            Flush();
            Assert.True(RunUntil(() => Sent("collectDecoration") != null));

            var created = Sent("createDecoration");
            Assert.Equal(new object[] { "deco_bench", 24, 22, "5a0000000000000000000021" },
                new object[] { (string)created["prototype_id"], (int)created["cell_x"], (int)created["cell_y"], (string)created["slot_id"] });
            var updated = Sent("updateDecoration");
            Assert.Equal(new object[] { (string)created["forced_id"], 25, 23, 90f }, 
                new object[] { (string)updated["instance_id"], (int)updated["cell_x"], (int)updated["cell_y"], (float)updated["rotation"] });
            Assert.Equal((string)created["forced_id"], (string)Sent("collectDecoration")["instance_id"]);
            Assert.DoesNotContain(bench, Decorations);
            Assert.Equal(1, slots[0].Item.Count);
        }

        [Fact]
        public void A_bench_is_not_stored_while_the_inventory_has_no_room()
        {
            Start(new JObject { ["product_id"] = "stone", ["count"] = 99 }, new JObject { ["product_id"] = "wood", ["count"] = 99 });
            var bench = Decorations.Single(e => e.Spatial.Cell == Cell.GetCell(22, 20));

            Tap.Press(Tap.On(bench));
            Flush();
            RunUntil(() => false, 30);

            Assert.Contains(bench, Decorations);
            Assert.Equal(0, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("bench"));
            Assert.Null(Sent("collectDecoration"));
            Assert.Single(Of<ShowPopupMessage>());
        }

        private static System.Collections.Generic.IEnumerable<GameEntity> Decorations
        {
            get { return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.DECORATIONS).ToList(); }
        }

        /// <summary>Starts the game with the two inventory slots holding the given items; returns the slots.</summary>
        private IInventorySlot[] Start(JObject first, JObject second)
        {
            var slots = _host.Server.Data["users"]["accounts"][0]["profile"]["inventory"]["slots"];
            slots[0]["item"] = first;
            slots[1]["item"] = second;
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            return ServiceLocator.Instance.GetService<IInventoryManager>().Inventory.Slots;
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
