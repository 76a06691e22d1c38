/*
 * Places registered content items into dead-end tiles that lie on the route from the level origin
 * through a chosen marker tile. Add pairs each content item with its marker tile. Solve is asked
 * once per tile and offers a random footprint for every pair whose marker lies between that tile
 * and the origin. Solved then checks that each item ended up in such a tile. Solve reuses one
 * list, so the next call overwrites the result of the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.LevelGenerator.Solver
{
    public class BehindTileLevelContentSolver : ILevelContentSolver
    {
        /// <summary>
        /// Pairs a content item with the tile it must be placed behind.
        /// </summary>
        private class BehindInfo
        {
            public ILevelContent Content;
            public Tile Behind;
        }

        private Random _random;

        List<ContentSolution> _solutions = new List<ContentSolution>();
        List<BehindInfo> _toPutBehind = new List<BehindInfo>();

        public BehindTileLevelContentSolver(int seed)
        {
            _random = new Random(seed);
        }

        public void Add(ILevelContent content, Tile tile)
        {
            _toPutBehind.Add(new BehindInfo() { Content = content, Behind = tile });
        }

        public IEnumerable<ContentSolution> Solve(Level level, LevelContentPool contentPool, Tile tile, int maxTiles)
        {
            _solutions.Clear();

            // Only tiles with exactly one connector, i.e. dead ends, receive content here; any
            // other tile gets an empty result.
            if (tile.Connectors.Count == 1)
            {
                foreach (var bi in _toPutBehind.Where((bi) => level.ContainsTile(tile) && IsBehind(level, tile, bi.Behind)))
                {
                    var targetBounds = GetTargetBounds(bi.Content, tile);
                    if (targetBounds != null)
                        _solutions.Add(new ContentSolution(bi.Content, targetBounds));
                }
            }

            return _solutions;
        }

        public bool Solved(Level level, LevelContentPool content)
        {
            foreach (var b in _toPutBehind)
            {
                if (!level.ContainsContent(b.Content))
                    return false;

                // The placed bounds of the content are mapped back to the tile that holds them,
                // and that tile must have the marker on its route to the origin.
                if (!IsBehind(level, level.GetContainingTile(level.GetTargetBounds(b.Content)), b.Behind))
                    return false;
            }

            return true;
        }

        public bool ProbablySolvable(Level level, LevelContentPool content)
        {
            // Any remaining open end means a dead end can still be added.
            return level.GetOpenEndsCount() > 0;
        }

        /// <summary>
        /// Follows the hop chain from tile toward the origin through Parent links and matches by
        /// Id. The final entry, whose Parent is null, is never compared, and a missing chain counts
        /// as not behind.
        /// </summary>
        private bool IsBehind(Level level, Tile tile, Tile behind)
        {
            var info = level.GetHopsInfo(tile, level.Origin);
            if (info != null)
            {
                for (; info.Parent != null; info = info.Parent)
                {
                    if (info.Tile.Id == behind.Id)
                        return true;
                }
            }

            return false;
        }

        private Cuboid GetTargetBounds(ILevelContent content, Tile tile)
        {
            // Takes the first space of the content's type that is wide and deep enough. The offset
            // Next(0, space - size + 1) keeps the footprint inside it; for example, space 5 and
            // size 3 give offsets 0 to 2. The height is 0, and null means no space fits.
            if (tile.ContentSpaces.ContainsKey(content.Type))
            {
                var spaceBounds = tile.ContentSpaces[content.Type].Where((sp) => sp.XExpand >= content.Size.XExpand && sp.ZExpand >= content.Size.ZExpand).FirstOrDefault();
                if (spaceBounds == null)
                    return null;

                return new Cuboid(
                    tile.Bounds.X + spaceBounds.X + _random.Next(0, spaceBounds.XExpand - content.Size.XExpand + 1),
                    tile.Bounds.Y + spaceBounds.Y,
                    tile.Bounds.Z + spaceBounds.Z + _random.Next(0, spaceBounds.ZExpand - content.Size.ZExpand + 1),
                    content.Size.XExpand,
                    0,
                    content.Size.ZExpand
                    );
            }

            return null;
        }
    }
}
