/*
 * Unit tests of the level generator. Tiles with connectors are attached to a level's open ends by
 * tile solvers, content goes into tiles' content spaces through content solvers, and Generator
 * runs both. MakeTile builds 10x10 tiles whose connectors sit at the same offset on every side. A
 * start tile opening south therefore meets a tile opening north. The solvers are given fixed
 * seeds.
 */
using System.Linq;
using GalsaNia.LevelGenerator;
using GalsaNia.LevelGenerator.Solver;
using Xunit;

namespace GalsaNia.Tests.LevelGenerator
{
    public class GeneratorTests
    {
        /// <summary>
        /// The smallest ILevelContent there is: a Type string, matching the name MakeTile gives a
        /// content space, and a footprint. Dependency is always null.
        /// </summary>
        private class Content : ILevelContent
        {
            public object Type { get; set; }
            public Cuboid Size { get; set; }
            public ILevelContent Dependency { get { return null; } }
        }

        // A 10x10 tile; connectors of width 4 at offset 3 on the sides given by "NESW".
        private static Tile MakeTile(string id, string sides, bool start = false, string contentType = null)
        {
            // Cuboid arguments are x, y, z, then width, height and depth, as the later use of
            // Bounds.X and Bounds.Z shows; tiles are flat, with y and height 0.
            var tile = new Tile(new Cuboid(0, 0, 0, 10, 0, 10)) { Id = id, ValidStartTile = start };
            if (sides.Contains('N')) tile.AddConnectorNorth(3, 4);
            if (sides.Contains('E')) tile.AddConnectorEast(3, 4);
            if (sides.Contains('S')) tile.AddConnectorSouth(3, 4);
            if (sides.Contains('W')) tile.AddConnectorWest(3, 4);
            // The content space covers the whole tile, so a 2x2 tree can go anywhere inside it.
            if (contentType != null) tile.AddContentSpace(contentType, new Cuboid(0, 0, 0, 10, 0, 10));
            return tile;
        }

        private static Content Tree()
        {
            return new Content { Type = "tree", Size = new Cuboid(0, 0, 0, 2, 0, 2) };
        }

        private static Generator TwoTileGenerator(Content tree)
        {
            // Start opens south and the room closes that end from the north; only the room has a
            // tree space.
            var tiles = new TilePool { MakeTile("start", "S", true), MakeTile("room", "N", false, "tree") };
            // Passes 2 as the third argument, the number of tiles the closed level needs.
            var generator = new Generator(tiles, new LevelContentPool { tree }, 2);
            generator.AddTileSolver(new RandomLevelTileSolver(7));
            generator.AddContentSolver(new RandomLevelContentSolver(7));
            return generator;
        }

        [Fact]
        public void Generate_closes_every_open_end_and_places_the_content()
        {
            var tree = Tree();
            var generator = TwoTileGenerator(tree);

            generator.Generate();

            var level = generator.Level;
            // Tiles are listed in the order they were attached: the start first, then the room.
            Assert.Equal(new[] { "start", "room" }, level.Tiles.Select(t => t.Id));
            Assert.Equal(0, level.GetOpenEndsCount());
            // Level.Content holds pairs of content and its placed cuboid; Assert.Single returns
            // the one pair.
            var placed = Assert.Single(level.Content);
            Assert.Same(tree, placed.Key);
            // The tree must lie inside the room, the last tile and the only one with a tree space.
            Assert.True(level.Tiles.Last().Bounds.Contains(placed.Value));
        }

        [Fact]
        public void GenerateStepByStep_builds_the_same_level_a_step_a_call()
        {
            var generator = TwoTileGenerator(Tree());

            int calls = 0;
            // Each call does one step and returns true while work remains. If the generator never
            // reports done, the loop stops at 100 calls and InRange fails. It also fails if the
            // first call already returns false and calls stays 0.
            while (generator.GenerateStepByStep() && calls < 100)
                calls++;

            Assert.InRange(calls, 1, 99);
            Assert.Equal(2, generator.Level.TileCount);
            Assert.Equal(0, generator.Level.GetOpenEndsCount());
            Assert.Equal(1, generator.Level.ContentCount);
        }

        [Fact]
        public void Generate_gives_up_on_a_pool_that_cannot_close_the_level()
        {
            // The wall tile opens only east, so it cannot meet the start's south end. Generation
            // ends with the start tile alone and one end still open.
            var tiles = new TilePool { MakeTile("start", "S", true), MakeTile("wall", "E") };
            var generator = new Generator(tiles, new LevelContentPool(), 5);
            generator.AddTileSolver(new RandomLevelTileSolver(1));

            generator.Generate();

            Assert.Equal(1, generator.Level.TileCount);
            Assert.Equal(1, generator.Level.GetOpenEndsCount());
        }

        [Theory]
        [InlineData(2, "room")]
        [InlineData(50, "corridor")]
        public void Random_tile_solver_picks_tiles_by_the_connectors_still_needed(int maxTiles, string expected)
        {
            // The level holds one tile. With a limit of 2 only one more tile fits, so the solver
            // must pick room, which closes the end. With 50 it picks corridor, which opens a new
            // south end.
            var pool = new TilePool { MakeTile("room", "N"), MakeTile("corridor", "NS") };
            var level = new Level(MakeTile("start", "S", true));
            var solver = new RandomLevelTileSolver(3);

            var solution = Assert.Single(solver.Solve(pool, new LevelContentPool(), level, level.GetOpenEnds(), maxTiles));

            Assert.Equal(expected, solution.Tile.Id);
        }

        [Fact]
        public void Removing_a_tile_drops_the_tiles_behind_it_and_their_content_turns_dead()
        {
            var start = MakeTile("start", "S", true);
            var corridor = MakeTile("corridor", "NS");
            var room = MakeTile("room", "N", false, "tree");
            var level = new Level(start);
            // Each AddTile uses the single open end, which builds a chain: start, corridor, then
            // room.
            level.AddTile(corridor, level.GetOpenEnds().Single());
            level.AddTile(room, level.GetOpenEnds().Single());
            var tree = Tree();
            // The footprint starts at the room's corner, so the tree lies inside the room.
            Assert.True(level.AddContent(tree, new Cuboid(room.Bounds.X, 0, room.Bounds.Z, 2, 0, 2)));

            // RemoveTile gives the removed tile first and then the tiles attached behind it.
            var removed = level.RemoveTile(corridor).ToList();

            Assert.Equal(new[] { corridor, room }, removed);
            // The tree stays in the level, but with its room gone it is reported as dead content.
            Assert.Equal(tree, Assert.Single(level.GetDeadContent()).Key);
            // Removing the start tile gives back no tiles.
            Assert.Empty(level.RemoveTile(start));
        }

        [Fact]
        public void Behind_tile_solver_places_content_only_in_a_dead_end_behind_its_tile()
        {
            // The gate leads south to the room behind it, while the side room hangs off the
            // start's east end, beside the gate rather than behind it.
            var start = MakeTile("start", "SE", true);
            var gate = MakeTile("gate", "NS");
            var behindRoom = MakeTile("room", "N", false, "key");
            var sideRoom = MakeTile("side", "W", false, "key");
            var level = new Level(start);
            level.AddTile(gate, start.GetConnectorsSouth().Single());
            level.AddTile(behindRoom, gate.GetConnectorsSouth().Single());
            level.AddTile(sideRoom, start.GetConnectorsEast().Single());
            var key = new Content { Type = "key", Size = new Cuboid(0, 0, 0, 1, 0, 1) };
            var solver = new BehindTileLevelContentSolver(5);
            // Ties the key to the gate, so it must be placed in a dead end beyond that tile.
            solver.Add(key, gate);

            // Asked for the side room, the solver gives nothing; asked for the room behind the
            // gate, it gives exactly one placement.
            Assert.Empty(solver.Solve(level, new LevelContentPool(), sideRoom, 10));
            var solution = Assert.Single(solver.Solve(level, new LevelContentPool(), behindRoom, 10));
            // Solve only proposes a placement; Solved stays false until the level holds the key.
            Assert.False(solver.Solved(level, new LevelContentPool()));

            // Places the key at the proposed target. Solved checks this placement, and it must lie
            // in the room behind the gate.
            level.AddContent(solution.Content, solution.Target);

            Assert.True(behindRoom.Bounds.Contains(solution.Target));
            Assert.True(solver.Solved(level, new LevelContentPool()));
        }

        [Fact]
        public void Content_is_refused_where_it_overlaps_placed_content()
        {
            var level = new Level(MakeTile("start", "S", true));

            Assert.True(level.AddContent(Tree(), new Cuboid(0, 0, 0, 2, 0, 2)));
            // The second tree, at (1,1), shares the square from (1,1) to (2,2) with the first, so
            // it is refused.
            Assert.False(level.AddContent(Tree(), new Cuboid(1, 0, 1, 2, 0, 2)));
        }

        [Fact]
        public void A_tile_equals_its_copy_only_also_as_a_key()
        {
            var tile = MakeTile("room", "N");

            // Two tiles made separately differ even when both are empty. A copy made by new
            // Tile(tile) is still found in a HashSet that holds only the original.
            Assert.NotEqual(new Tile(), new Tile());
            Assert.Contains(new Tile(tile), new System.Collections.Generic.HashSet<Tile> { tile });
        }

        [Fact]
        public void Use_tile_solver_attaches_a_required_tile_within_its_hop_window()
        {
            var level = new Level(MakeTile("start", "S", true));
            var shrine = MakeTile("shrine", "N");
            var solver = new UseLevelTileSolver(2);
            solver.AddTile(shrine);

            Assert.False(solver.Solved(level, new LevelContentPool()));
            // The shrine is proposed even though the tile pool is empty.
            var solution = Assert.Single(solver.Solve(new TilePool(), new LevelContentPool(), level, level.GetOpenEnds(), 4));
            // The proposed tile is attached as a new Tile built from it, with true as the second
            // argument; Solved then counts it as the shrine.
            level.AddTile(new Tile(solution.Tile, true), solution.Target);

            Assert.True(solver.Solved(level, new LevelContentPool()));
        }
    }
}
