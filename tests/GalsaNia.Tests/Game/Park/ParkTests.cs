/*
 * Exercises the park's decorations through the game's own input. A bench is dragged from the
 * inventory bar to be built, moved through placement mode, stored back through its context menu,
 * and refused storage when the inventory is full. Start waits for initialization and, when asked,
 * fills the bar's one free slot with the warehouse's wood. Decorations re-reads the entity manager
 * on each access, so checks after a store see the bench gone. Sent returns the newest recorded
 * command of a name.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Decoration.Scripts;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.ContextMenus;
using GalsaNia.Tests.Game.Inventory;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Park
{
    /// <summary>
    /// Decorations of the player's park: a bench product dragged from the inventory bar builds a
    /// deco_bench. Moving starts from the bench's menu, follows a drag on the park and ends at the
    /// placement buttons.
    /// </summary>
    [Collection("UnityHost")]
    public class ParkTests : GameRun
    {
        [Fact]
        public void A_bench_from_the_inventory_is_placed_moved_rotated_and_stored_again()
        {
            var bench = Start(false);

            // PlacingTests.Point turns cell 24,22 into the drop position for the bar view of the
            // benches' slot.
            Drag.ToPark(InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot == bench), PlacingTests.Point(24, 22));
            // Building is not immediate; the run waits until a decoration entity stands on the
            // target cell.
            Assert.True(RunUntil(() => Decorations.Any(e => e.Spatial.Cell == Cell.GetCell(24, 22)), 600, 0.05f));
            var placed = Decorations.Single(e => e.Spatial.Cell == Cell.GetCell(24, 22));
            // The bench brings the first dwarf (the park's value reaches 11) onto the park's ground: the camera shows him and comes back to the player before the next tap.
            var dude = Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>().transform;
            // The camera rig, the main camera's parent, moves more than one unit away from the
            // player while the dwarf is shown.
            Assert.True(RunUntil(() => Vector3.Distance(Camera.main.transform.parent.position, dude.position) > 1f, 100, 0.1f));
            var dwarf = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                .Single(v => v.GetModule<VillagerDataProvider>().Data.TemplateId == "char_dwarf_1");
            // The dwarf must appear on a cell the extension manager reports as unlocked.
            Assert.True(ServiceLocator.Instance.GetService<IExtensionManager>().IsPositionUnlocked(dwarf.Spatial.Cell.X, dwarf.Spatial.Cell.Y));
            Assert.True(RunUntil(() => Vector3.Distance(Camera.main.transform.parent.position, dude.position) < 0.5f, 100, 0.1f));
            // This menu entry switches the bench into placement mode.
            Tap.Press(Tap.On(placed), "verschieben");
            // Dragging the DPad moves the held bench to cell 25,21.
            Drag.ToPark(Object.FindObjectOfType<DPad>(), PlacingTests.Point(25, 21));
            var buttons = Object.FindObjectOfType<PlacementButtonProvider>();
            // One rotate click gives the 90 degrees checked in updateDecoration.
            buttons.RotateButton.Button.onClick.Invoke();
            buttons.ConfirmButton.Button.onClick.Invoke();
            // Confirming ends placement and returns input to DefaultInputMode.
            Assert.IsType<DefaultInputMode>(ServiceLocator.Instance.GetService<IInputManager>().GetCurrentInputMode());
            var menu = Tap.On(placed);
            Assert.IsType<DecorationContextMenu>(menu);
            // Pressing the menu with no entry name collects the bench, which is what the wait for
            // collectDecoration below relies on.
            Tap.Press(menu);
            Assert.True(RunUntil(() => Sent("collectDecoration") != null, 600, 0.1f));

            var created = Sent("createDecoration");
            // createDecoration carries the prototype, the drop cell and the slot the bench came
            // from.
            Assert.Equal(new object[] { "deco_bench", 24, 22, "5a0000000000000000000026" },
                new object[] { (string)created["prototype_id"], (int)created["cell_x"], (int)created["cell_y"], (string)created["slot_id"] });
            var updated = Sent("updateDecoration");
            // The update names the bench by the forced_id the client sent with its creation, with
            // the new cell and rotation.
            Assert.Equal(new object[] { (string)created["forced_id"], 25, 21, 90f }, 
                new object[] { (string)updated["instance_id"], (int)updated["cell_x"], (int)updated["cell_y"], (float)updated["rotation"] });
            Assert.Equal((string)created["forced_id"], (string)Sent("collectDecoration")["instance_id"]);
            Assert.DoesNotContain(placed, Decorations);
            // Placing takes one of the 10 benches and storing returns it, so the count is 10
            // again.
            Assert.Equal(10, bench.Item.Count);
        }

        [Fact]
        public void A_bench_is_not_stored_while_the_inventory_has_no_room()
        {
            // Filled up, the bar has no free slot left for a stored bench.
            Start(true);
            var bench = Decorations.Single(e => e.Spatial.Cell == Cell.GetCell(22, 20));

            Tap.Press(Tap.On(bench));
            // The condition never holds, so the game runs a fixed time, long enough for a collect
            // command to appear if one were sent.
            RunUntil(() => false, 200, 0.1f);

            Assert.Contains(bench, Decorations);
            Assert.Equal(10, ServiceLocator.Instance.GetService<IInventoryManager>().GetProductCount("bench"));
            Assert.Null(Sent("collectDecoration"));
            // The refusal shows exactly one text message and nothing else changes.
            Assert.Single(Of<ShowTextMessage>());
        }

        [Fact]
        public void A_tapped_bench_is_walked_to_and_opens_its_context_menu()
        {
            Start(false);
            var bench = Decorations.Single(e => e.Spatial.Cell == Cell.GetCell(22, 20));

            Assert.IsType<DecorationContextMenu>(Tap.On(bench));
            // The tap walked the player to the bench; the message is matched by type name.
            Assert.Contains(_published, m => m.GetType().Name == "DudeMovedMessage");
        }

        private static System.Collections.Generic.IEnumerable<GameEntity> Decorations
        {
            // ToList takes a snapshot of the entities current at each access.
            get { return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.DECORATIONS).ToList(); }
        }

        /// <summary>
        /// Starts the game with the data's inventory (a full stack of 10 benches, one free slot
        /// and a slot for tools); filled up, the warehouse's wood dragged from its window takes the
        /// free slot. Returns the benches' slot.
        /// </summary>
        private IInventorySlot Start(bool filledUp)
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            // The warehouse's wood is dragged into the first empty slot without categories,
            // leaving no room for a bench; the window is then closed.
            if (filledUp)
            {
                WindowViews.ClickMenu("Warehouse");
                var warehouse = WindowViews.Shown<WarehouseWindow>();
                Drag.Onto(warehouse.GetComponentsInChildren<WarehouseSlotViewModel>().First(s => s.Slot != null && s.Slot.Item != null),
                    InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().First(s => s.Slot.Item == null && !s.Slot.Categories.Any()));
                WindowViews.Click(warehouse, "CloseButton");
            }
            // The slot now holding the benches.
            return inventory.GetSlotForProduct("bench");
        }

        private JObject Sent(string command)
        {
            // Newest command of that name, or null if none was recorded.
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
