/*
 * Exercises spatial modules: whole-cell positions, footprints and rotation, the moved, rotated and
 * deformed messages they publish on a MessageBus, and how an EntityManager on the same bus keeps
 * its cell lookup in step. Fractional moves count only when the floored cell changes, and each
 * reported change raises StateRevision by one. The last test checks render ordering and the centre
 * cell of a footprint.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using Xunit;
using static GalsaNia.Tests.Core.Game.EntityTestKit;

namespace GalsaNia.Tests.Core.Game
{
    public class SpatialModuleTests
    {
        [Fact]
        public void A_placed_entity_moves_and_turns_on_the_map_and_the_manager_follows_its_cells()
        {
            var bus = new MessageBus();
            var manager = new EntityManager(bus);
            var heard = new List<string>();
            // Records the old and new cell of each move, so the final assertion also checks the
            // coordinates that were reported.
            bus.Subscribe<EntityMovedMessage>(m => heard.Add("moved " + m.OldCell + " to " + m.NewCell));
            bus.Subscribe<EntityRotatedMessage>(m => heard.Add("rotated"));
            var bench = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 2, 3, Block(2, 1));
            manager.AddEntity(bench);
            // Clearing here drops any messages from placing and adding, so only later changes are
            // checked.
            heard.Clear();

            // A 2 by 1 block anchored at (2, 3) covers (2, 3) and (3, 3).
            Assert.Equal(new[] { "2,3", "3,3" }, Cells(bench.Spatial.OccupiedCells));
            Assert.Equal(new[] { bench }, manager.GetEntitiesAt(At(3, 3)));

            bench.Spatial.MoveTo(At(5, 5));
            Assert.Empty(manager.GetEntitiesAt(At(3, 3)));
            // After the move to (5, 5) the second cell of the block is (6, 5), and the old cell
            // (3, 3) no longer lists the bench.
            Assert.Equal(new[] { bench }, manager.GetEntitiesAt(At(6, 5)));

            // A quarter turn stands the bench on end, anchored at its cell.
            bench.Spatial.Rotation = 90;
            // Turning 90 degrees maps the 2 by 1 block to 1 by 2 from the same anchor, so (6, 5)
            // is replaced by (5, 6).
            Assert.Equal(new[] { "5,5", "5,6" }, Cells(bench.Spatial.OccupiedCells));
            Assert.Empty(manager.GetEntitiesAt(At(6, 5)));
            Assert.Equal(new[] { bench }, manager.GetEntitiesAt(At(5, 6)));

            // Later moves keep the turn.
            bench.Spatial.MoveTo(At(7, 1));
            Assert.Equal(new[] { "7,1", "7,2" }, Cells(bench.Spatial.OccupiedCells));
            Assert.Equal(new[] { bench }, manager.GetEntitiesAt(At(7, 2)));
            Assert.Empty(manager.GetEntitiesAt(At(5, 6)));

            // The turn produces a single "rotated" and no "moved", because the anchor cell does
            // not change.
            Assert.Equal(new[] { "moved (2, 3, 0) to (5, 5, 0)", "rotated", "moved (5, 5, 0) to (7, 1, 0)" }, heard);
        }

        [Fact]
        public void Only_a_change_of_whole_cell_counts_as_a_move()
        {
            var bus = new MessageBus();
            var moves = 0;
            bus.Subscribe<EntityMovedMessage>(m => moves++);
            var cart = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 3, 0, Block(1, 1));
            moves = 0;
            // The revision is captured after placing, so it counts only the changes below.
            var revision = cart.Spatial.StateRevision;

            // floor(3.8) is 3, so the cell stays (3, 0) and no move is published.
            cart.Spatial.MoveTo(3.8f, 0.5f);
            Assert.Equal(0, moves);
            Assert.Same(At(3, 0), cart.Spatial.Cell);

            ((SpatialModule)cart.Spatial).Move(0.5f, 0);
            Assert.Same(At(4, 0), cart.Spatial.Cell);
            Assert.Equal(4.3f, cart.Spatial.X, 4);

            // Floor, not truncation: left of zero lands on cell -1 with a positive offset.
            ((SpatialModule)cart.Spatial).Move(-5f, 0);
            Assert.Same(At(-1, 0), cart.Spatial.Cell);
            Assert.Equal(-0.7f, cart.Spatial.X, 4);
            Assert.Equal(new[] { "-1,0" }, Cells(cart.Spatial.OccupiedCells));
            // Only the two cell changes, 3 to 4 and 4 to -1, were published. The revision rises by
            // one for each of them.
            Assert.Equal(2, moves);
            Assert.Equal(revision + 2, cart.Spatial.StateRevision);
        }

        [Fact]
        public void Reset_reports_a_new_shape_before_the_move_and_the_manager_follows_both()
        {
            var bus = new MessageBus();
            var manager = new EntityManager(bus);
            var heard = new List<string>();
            // Lists the cells the entity covered before the shape changed.
            bus.Subscribe<EntityDeformedMessage>(m => heard.Add("deformed from " + string.Join(" ", Cells(m.OldOccupiedCells))));
            bus.Subscribe<EntityMovedMessage>(m => heard.Add("moved"));
            var footprint = Block(1, 1);
            var pen = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 0, footprint);
            manager.AddEntity(pen);
            heard.Clear();
            var spatial = (SpatialModule)pen.Spatial;
            var revision = spatial.StateRevision;

            // Resetting to the same position with the same footprint, or with an equal new 1 by 1
            // block, publishes nothing and leaves the revision alone.
            spatial.Reset(0, 0, footprint);
            spatial.Reset(0, 0, Block(1, 1));
            Assert.Empty(heard);

            // Both the shape and the cell change here, so "deformed" comes first and "moved"
            // second, and the revision rises by two.
            spatial.Reset(4, 4, Block(2, 2));

            Assert.Equal(new[] { "deformed from 0,0", "moved" }, heard);
            Assert.Equal(revision + 2, spatial.StateRevision);
            // A 2 by 2 block at (4, 4) covers up to (5, 5), and the manager no longer lists the
            // pen at (0, 0).
            Assert.Equal(new[] { pen }, manager.GetEntitiesAt(At(5, 5)));
            Assert.Empty(manager.GetEntitiesAt(At(0, 0)));
        }

        [Fact]
        public void A_single_cell_module_keeps_its_footprint_local_and_reports_only_cell_changes()
        {
            var bus = new MessageBus();
            var moves = new List<string>();
            bus.Subscribe<EntityMovedMessage>(m => moves.Add(m.NewCell.ToString()));
            var villager = new GameEntity();
            // This module is what makes the simple module's changes show up on the bus.
            villager.AddModule(new SpatialStatePublisherModule(bus));
            var spatial = new SimpleSpatialModule(villager);
            villager.Spatial = spatial;

            // The last argument becomes the third cell coordinate, so Init reports (2, 7, 1).
            spatial.Init(2.25f, 7.5f, Block(1, 1), 1);
            // floor(2.75) is still 2 and the row stays 7, so this move publishes nothing.
            spatial.MoveTo(2.75f, 7.0f, 1);
            // 2.75 + 0.5 = 3.25 reaches cell 3 while the third coordinate stays 1. The MoveTo that
            // follows resets it to 0.
            spatial.Move(0.5f, 0, 0);
            spatial.MoveTo(At(3, 7));

            Assert.Equal(new[] { "(2, 7, 1)", "(3, 7, 1)", "(3, 7, 0)" }, moves);
            // The footprint is kept in local coordinates, so its only cell is 0,0 whatever the
            // position.
            Assert.Equal(new[] { "0,0" }, Cells(spatial.OccupiedCells));
            // ToGlobal offsets by the current cell: (1, 2) + (3, 7) = (4, 9).
            Assert.Same(At(4, 9), spatial.ToGlobal(At(1, 2)));
        }

        [Fact]
        public void Render_order_puts_entities_behind_or_right_of_others_later()
        {
            var bus = new MessageBus();
            var small = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 0, Block(2, 3));
            var wider = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 1, 0, Block(2, 3));
            var right = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 2, 0, Block(1, 1));
            var below = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 3, Block(1, 1));

            var spatial = (SpatialModule)small.Spatial;
            // A result of -1 puts small first: wider, right and below all sit further right or
            // further down, so they render later.
            Assert.Equal(-1, spatial.CompareRenderOrder(wider.Spatial));
            Assert.Equal(-1, spatial.CompareRenderOrder(right.Spatial));
            Assert.Equal(-1, spatial.CompareRenderOrder(below.Spatial));
            // The comparison reverses consistently when the operands are swapped.
            Assert.Equal(1, ((SpatialModule)right.Spatial).CompareRenderOrder(small.Spatial));
            // The expected centre of the 2 by 3 block at the origin is (1, 1).
            Assert.Same(At(1, 1), small.Spatial.CenterCell);
        }
    }
}
