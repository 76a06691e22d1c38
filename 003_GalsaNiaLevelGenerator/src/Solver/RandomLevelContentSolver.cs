/*
 * Scatters pool content at random over the content spaces of each new tile, setting how much goes
 * into one tile by how many tiles remain. Solve computes a per-tile quota, and
 * GetRandomContentSolutions fills it. Types passed as fill-if-possible ignore the quota. The level
 * counts as solved once the pool is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.LevelGenerator.Solver
{
    public class RandomLevelContentSolver : ILevelContentSolver
    {
        int _seed;
        Random _random;

        List<ContentSolution> _contentSolutions = new List<ContentSolution>();
        List<ILevelContent> _contentCandidates = new List<ILevelContent>();

        /// <summary>
        /// Content types listed here are placed whenever a space fits, regardless of the per-tile
        /// quota.
        /// </summary>
        object[] _contentTypeFillIfPossible = null;

        public RandomLevelContentSolver(int seed, params object[] fillIfPossibleType)
        {
            _seed = seed;
            _random = new Random(seed);
            _contentTypeFillIfPossible = fillIfPossibleType;
        }

        public IEnumerable<ContentSolution> Solve(Level level, LevelContentPool contentPool, Tile tile, int maxTiles)
        {
            var contentSpacesCount = tile.ContentSpaces.Sum((cs) => cs.Value.Count);
            // Next excludes its upper bound, so 4 spaces yield Next(3, 4) = 3 only. With 1 space,
            // both bounds are 1 and the result is 1.
            var contentPerTile = _random.Next((int)Math.Round(contentSpacesCount * 0.75f), contentSpacesCount);
            var targetTiles = Math.Max(maxTiles - level.TileCount, 1);
            var contentTargetTilesFactor = Math.Max(1, contentPool.Count / targetTiles);
            // Example: maxTiles 10, 6 tiles placed and 10 pooled items give targetTiles 4 and a
            // factor of 10 / 4 = 2, so the quota is min(3, 2) = 2. When only one tile remains, the
            // quota becomes the whole pool count.
            contentPerTile = targetTiles == 1 ? contentTargetTilesFactor : Math.Min(contentPerTile, contentTargetTilesFactor);

            return GetRandomContentSolutions(contentPool, tile, contentPerTile);
        }

        public bool Solved(Level level, LevelContentPool content)
        {
            return content.Count == 0;
        }

        public bool ProbablySolvable(Level level, LevelContentPool content)
        {
            return true;
        }

        private IEnumerable<ContentSolution> GetRandomContentSolutions(LevelContentPool levelContent, Tile tile, int contentPerTile)
        {
            _contentSolutions.Clear();
            _contentCandidates = levelContent.Where((content) => tile.ContentSpaces.ContainsKey(content.Type)).ToList();

            foreach (var content in _contentCandidates)
            {
                foreach (var contentSpace in tile.ContentSpaces[content.Type])
                {
                    if (contentSpace.XExpand < content.Size.XExpand || contentSpace.ZExpand < content.Size.ZExpand)
                        continue;

                    // The quota counts the solutions accepted so far for this tile.
                    if (_contentSolutions.Count < contentPerTile || (_contentTypeFillIfPossible != null && _contentTypeFillIfPossible.Contains(content.Type)))
                    {
                        // The random offset runs from 0 to space size minus content size, keeping
                        // the footprint inside the space; the target's height is 0.
                        var tx = tile.Bounds.X + (contentSpace.X + _random.Next(0, contentSpace.XExpand - content.Size.XExpand + 1));
                        var tY = tile.Bounds.Y + contentSpace.Y;
                        var tZ = tile.Bounds.Z + (contentSpace.Z + _random.Next(0, contentSpace.ZExpand - content.Size.ZExpand + 1));
                        var target = new Cuboid(tx, tY, tZ, content.Size.XExpand, 0, content.Size.ZExpand);

                        // Rejects a second placement of the same item, and any target that
                        // intersects or lies within an earlier target in this tile.
                        if (contentSpace.XExpand >= content.Size.XExpand && contentSpace.ZExpand >= content.Size.ZExpand && !_contentSolutions.Any((cs) => (cs.Content == content || cs.Target.Intersects(target)) || cs.Target.Contains(target, false)))
                        {
                            _contentSolutions.Add(new ContentSolution(content, target));
                        }
                    }
                }
            }

            return _contentSolutions;
        }
    }
}
