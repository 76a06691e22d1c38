/*
 * Tests how TileChunk turns a terrain map into chunks of tiles. calcTransition gives each cell a
 * type from its neighbours against a base terrain, and extractChunksFromMap groups each patch of
 * other terrain, optionally within a clip rectangle. Chunks built from a CellSet report their
 * inner, rim and spot cells. Tile types are checked for edge, tip or corner, and removing tiles
 * must leave lists handed out earlier unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using Xunit;
using static GalsaNia.Tests.Core.Game.EntityTestKit;

namespace GalsaNia.Tests.Core.Game
{
    public class ChunksTests
    {
        private const int Meadow = 0;
        private const int Water = 2;
        private const int Rock = 3;

        /// <summary>
        /// A 6 x 5 meadow with a 2 x 2 pond at (1, 1) and a single rock at (4, 3), and the
        /// transition of every cell against the meadow.
        /// </summary>
        private static Array2D<int> Map(out Array2D<int> transitions)
        {
            var map = new Array2D<int>(0, 0, 6, 5);
            map.set(1, 1, Water);
            map.set(2, 1, Water);
            map.set(1, 2, Water);
            map.set(2, 2, Water);
            map.set(4, 3, Rock);
            transitions = new Array2D<int>(0, 0, 6, 5);
            for (int x = 0; x < 6; x++)
                for (int y = 0; y < 5; y++)
                    transitions.set(x, y, TileChunk.calcTransition(x, y, map, Meadow));
            return map;
        }

        private static List<string> Tiles(TileChunk chunk)
        {
            // Formats each tile as x,y:type in the chunk's own order, so the assertions also check
            // order.
            return chunk.tiles.Select(t => t.x + "," + t.y + ":" + t.type).ToList();
        }

        [Fact]
        public void Each_patch_of_terrain_becomes_a_chunk_of_transition_tiles()
        {
            Array2D<int> transitions;
            var map = Map(out transitions);

            var chunks = TileChunk.extractChunksFromMap(map, transitions, Meadow).ToList();

            // One chunk per patch: the pond first, then the rock.
            Assert.Equal(new[] { Water, Rock }, chunks.Select(c => c.terrainID));
            // (1,1) has meadow at its (-1,0) and (0,-1) neighbours, which give 1 and 2 on their
            // own (see the theory below), and its tile is 3. The other three pond cells likewise
            // touch meadow on two sides.
            Assert.Equal(new[] { "1,1:3", "2,1:6", "1,2:9", "2,2:12" }, Tiles(chunks[0]));
            Assert.All(chunks[0].tiles, tile => Assert.True(tile.isCorner()));
            // The rock has meadow on all four sides and gets 15.
            Assert.Equal(new[] { "4,3:15" }, Tiles(chunks[1]));
            // The map handed in is left as it was.
            Assert.Equal(Water, map.get(1, 1));
        }

        [Fact]
        public void A_clip_rectangle_limits_the_extraction()
        {
            Array2D<int> transitions;
            var map = Map(out transitions);

            // The rectangle covers x 3 to 5 over the full height. That holds the rock at (4,3) but
            // none of the pond at x 1 to 2.
            var chunks = TileChunk.extractChunksFromMap(map, transitions, Meadow, new Rectangle2D(3, 0, 3, 5)).ToList();

            Assert.Single(chunks);
            Assert.Equal(Rock, chunks[0].terrainID);
        }

        /// <summary>
        /// Diagonal meadow alone gives tip types. With a side present, as in the last row, the
        /// diagonal is ignored and the side pattern decides the type.
        /// </summary>
        [Theory]
        [InlineData(new[] { -1, 0 }, 1)]
        [InlineData(new[] { 0, -1 }, 2)]
        [InlineData(new[] { -1, 0, 0, -1 }, Tile.CORNER_N)]
        [InlineData(new[] { 1, 0, 0, 1 }, Tile.CORNER_S)]
        [InlineData(new[] { -1, -1 }, Tile.TIP_N)]
        [InlineData(new[] { 1, 1, -1, 1 }, Tile.TIP_S + Tile.TIP_W)]
        [InlineData(new[] { -1, -1, 1, 0 }, Tile.EDGE_SE)]
        public void The_transition_counts_sides_and_only_without_sides_the_corners(int[] meadowOffsets, int expected)
        {
            // A 3 x 3 patch of water whose centre is tested, with meadow at the given offsets.
            var map = new Array2D<int>(0, 0, 3, 3);
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 3; y++)
                    map.set(x, y, Water);
            // Offsets come in x,y pairs relative to the tested centre (1,1).
            for (int i = 0; i < meadowOffsets.Length; i += 2)
                map.set(1 + meadowOffsets[i], 1 + meadowOffsets[i + 1], Meadow);

            Assert.Equal(expected, TileChunk.calcTransition(1, 1, map, Meadow));
        }

        [Fact]
        public void A_chunk_built_from_cells_finds_its_rim_inner_and_spot_cells()
        {
            var chunk = TileChunk.buildFromSet(new CellSet(0, 0, 3, 3, 0, 1));

            Assert.Equal(new[] { "1,1" }, Cells(chunk.getInnerCells()));
            Assert.Equal(8, chunk.getRimCells().Count);
            // Spot cells sit one step outside the middle of each side of the 3 x 3 block.
            Assert.Equal(new[] { "1,-1", "-1,1", "3,1", "1,3" }, Cells(chunk.getSpotCells()));
            // Passing true gives every outside neighbour along the sides, 3 per side × 4 = 12.
            Assert.Equal(12, chunk.getSpotCells(true).Count);
            Assert.Equal(new[] { "0,0" }, Cells(chunk.getCellsByType(Tile.CORNER_N)));

            chunk.clearBounds();
            chunk.updateBounds();
            // Three columns give a Width of 2, the span from the first cell to the last.
            Assert.Equal(new[] { 0, 0, 2, 2 }, new[] { chunk.bounds.X, chunk.bounds.Y, chunk.bounds.Width, chunk.bounds.Height });
        }

        [Theory]
        [InlineData(Tile.CENTRAL, false, false, false)]
        [InlineData(Tile.EDGE_NW, true, false, false)]
        [InlineData(Tile.EDGE_SW, true, false, false)]
        [InlineData(Tile.CORNER_E, false, false, true)]
        [InlineData(Tile.TIP_E, false, true, false)]
        [InlineData(Tile.TIP_N + Tile.TIP_S, false, true, false)]
        public void Tiles_classify_their_transition(int type, bool edge, bool tip, bool corner)
        {
            var tile = new Tile(0, 0, type);

            Assert.Equal(new[] { edge, tip, corner }, new[] { tile.isEdge(), tile.isTip(), tile.isCorner() });
        }

        [Fact]
        public void Removing_tiles_by_type_leaves_lists_handed_out_earlier_intact()
        {
            var chunk = TileChunk.buildFromSet(new CellSet(0, 0, 3, 3, 0, 1));
            var before = chunk.tiles;

            chunk.removeAll(Tile.CENTRAL);
            chunk.removeTile(0, 0);

            // The list taken before removal still holds 9 tiles. The current list has 9 − 1
            // central − 1 at 0,0 = 7.
            Assert.Equal(9, before.Count);
            Assert.Equal(7, chunk.tiles.Count);
            Assert.Null(chunk.getTile(1, 1));
            Assert.Null(chunk.getTile(0, 0));
        }
    }
}
