/*
 * Checks that benches dragged from the inventory bar are built in the park. Each test first waits
 * for the game to finish starting. Start then finds the view model of the inventory slot that
 * holds benches. Drag.ToPark drops it at the middle of a park cell. The tests judge building by
 * the createDecoration commands in the host's fake server log, read through Created, rather than
 * by the scene. They also check the messages published and the slot's remaining count.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Park
{
    /// <summary>
    /// Benches dragged from the inventory bar (10 benches) into the park: the slot's DragObject
    /// starts the construction mode, the drag hands it the cell under the pointer.
    /// </summary>
    [Collection("UnityHost")]
    public class PlacingTests : GameRun
    {
        [Fact]
        public void Two_benches_dragged_onto_free_cells_are_built_there()
        {
            var slot = Start();

            // Each drag is followed by a wait for the count to rise, so the second drag only
            // starts once the first bench has been sent to the server.
            Drag.ToPark(slot, Point(24, 22));
            Assert.True(RunUntil(() => Created().Count() == 1, 600, 0.1f));
            Drag.ToPark(slot, Point(24, 26));
            Assert.True(RunUntil(() => Created().Count() == 2, 600, 0.1f));

            // The commands keep the order of the drags, and each cell is joined as "x,y" from its
            // cell_x and cell_y fields.
            Assert.Equal(new[] { "24,22", "24,26" }, Created().Select(c => c["cell_x"] + "," + c["cell_y"]));
            // Ten benches, less the two built, leave 8 in the slot.
            Assert.Equal(8, slot.Slot.Item.Count);
        }

        [Fact]
        public void A_bench_dragged_onto_an_occupied_cell_is_not_built_and_is_offered_for_discarding()
        {
            var slot = Start();

            // Cell 22,20 already holds a bench; PatternShopTests finds the placed decoration
            // there.
            Drag.ToPark(slot, Point(22, 20));
            // There is nothing positive to wait for, so a condition that is never true lets the
            // game run the whole span, and the result is ignored.
            RunUntil(() => false, 200, 0.1f);

            Assert.Empty(Created());
            // The refused drop publishes exactly one no-target message and exactly one popup
            // offering to discard the product.
            Assert.Single(Of<NoDropTargetFoundMessage>());
            Assert.Single(Of<ShowPopupMessage>(), m => m.Data is DiscardProductNotificationData);
            // The construction mode has ended and input is back in its default mode.
            Assert.IsType<DefaultInputMode>(ServiceLocator.Instance.GetService<IInputManager>().GetCurrentInputMode());
            Assert.Equal(10, slot.Slot.Item.Count);
        }

        /// <summary>The park's point at the middle of the cell.</summary>
        public static Vector3 Point(int x, int y)
        {
            // Cell x maps to park x, and cell y maps to negative park z; for example Point(24, 22)
            // gives (24.5, 0, -22.5).
            return new Vector3(x + 0.5f, 0f, -y - 0.5f);
        }

        private InventorySlotViewModel Start()
        {
            // Services and widgets are only looked up once the initialization message has been
            // seen.
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var bench = ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("bench");
            // Single throws unless exactly one slot view model is bound to the bench slot.
            return InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot == bench);
        }

        private System.Collections.Generic.IEnumerable<JObject> Created()
        {
            // Where is lazy, so each enumeration reads the log afresh; this lets Created be polled
            // inside RunUntil.
            return _host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == "createDecoration");
        }
    }
}
