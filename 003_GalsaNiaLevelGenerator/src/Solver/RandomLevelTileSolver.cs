/*
 * Grows a level by attaching one random compatible tile to one random open end per Solve call.
 * GetTargetConnectors narrows the allowed connector counts as the level nears maxTiles. GetTiles
 * prefers tiles that offer space for the content type with the most pooled items. Solve reads the
 * candidates that GetTiles leaves in _tileCandidates rather than its return value. Subclasses
 * override Solve, Solved, Solvable and GetTargetConnectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.LevelGenerator.Solver
{
    /// <summary> The most basic tile solver implementation:
    /// randomly place each one tile to a randomly picked open end</summary>
    public class RandomLevelTileSolver : ILevelTileSolver
    {
        protected Random _random;
        private List<TileSolution> _solutions = new List<TileSolution>();
        private List<Tile> _tileCandidates = new List<Tile>();
        private List<ILevelContent> _contentCandidates = new List<ILevelContent>();
        /// <summary>
        /// Scratch tally of pooled items per content type, cleared after each use in GetTiles.
        /// </summary>
        private Dictionary<object, int> _contentCount = new Dictionary<object, int>();

        public RandomLevelTileSolver(int seed)
        {
            _random = new Random(seed);
        }

        public Tile GetOrigin(TilePool pool)
        {
            var startTiles = pool.Where((e) => e.ValidStartTile);
            // With no valid start tile, Next(0, 0) gives 0 and ElementAt throws on the empty
            // sequence.
            return startTiles.ElementAt(_random.Next(0, startTiles.Count()));
        }

        public virtual bool Solved(Level level, LevelContentPool content)
        {
            // Requires an empty content pool, at least one placed tile and no open ends left.
            return content.Count == 0 && level.Tiles.Count() > 0 && level.GetOpenEndsCount() == 0;
        }

        protected IEnumerable<Tile> GetTiles(TilePool pool, LevelContentPool levelContent, Level level, Tile.Connector openend, int maxTiles)
        {
            _tileCandidates.Clear();
            var target = GetTargetConnectors(levelContent, level, maxTiles);
            var tc = level.TileCount;

            if (levelContent.Count > 0)
            {
                // Counting per type lets the most common pending content type choose tiles first.
                foreach (var content in levelContent) //group those messy until/from linq
                {
                    if (!_contentCount.ContainsKey(content.Type))
                        _contentCount.Add(content.Type, 0);

                    _contentCount[content.Type]++;
                }

                var contentOrdered = _contentCount.OrderByDescending((e) => e.Value);
                // Types are tried from most items to fewest, and the first type that yields any
                // fitting tile wins. If none does, _tileCandidates is left empty.
                foreach (var contentCount in contentOrdered)
                {
                    // Candidates must differ from the owner of the open end, fit in free space at
                    // their target bounds, and offer a content space for the type.
                    _tileCandidates = pool.GetCompatible(openend, Math.Min(2, target), Math.Max(1, target)).Where((canditate) =>
                            openend.Owner.Id != canditate.Id && level.IsSpace(level.GetTargetBounds(canditate, openend)) && canditate.ContentSpaces.Count > 0 && canditate.ContentSpaces.ContainsKey(contentCount.Key)).ToList();

                    if (_tileCandidates.Count > 0)
                    {
                        break;
                    }
                }

                _contentCount.Clear();
            }
            else
            {
                _tileCandidates = pool.GetCompatible(openend, Math.Min(2, target), Math.Max(1, target)).Where((tile) =>
                    openend.Owner.Id != tile.Id && level.IsSpace(level.GetTargetBounds(tile, openend))).ToList();
            }

            // GetRange returns a new one-item list, so _tileCandidates still holds every candidate
            // for callers that read the field.
            if (_tileCandidates.Count > 1)
            {
                var i = _random.Next(0, _tileCandidates.Count);
                return _tileCandidates.GetRange(i, 1);
            }
            else
            {
                return _tileCandidates;
            }
        }

        public virtual IEnumerable<TileSolution> Solve(TilePool pool, LevelContentPool levelContent, Level level, IEnumerable<Tile.Connector> openends, int maxTiles)
        {
            _solutions.Clear();
            if (openends.Count() == 0)
                return _solutions;

            // Solve reads _tileCandidates after GetTiles, not the return value of GetTiles, so it
            // picks uniformly among all candidates.
            var openend = openends.ElementAt(_random.Next(0, openends.Count()));
            GetTiles(pool, levelContent, level, openend, maxTiles);

            if (_tileCandidates.Count > 0)
            {
                var i = _random.Next(0, _tileCandidates.Count);
                var t = _tileCandidates[i];
                _solutions.Add(new TileSolution(t, openend));
            }

            // The returned list is reused and cleared by the next Solve call.
            _tileCandidates.Clear();
            return _solutions;
        }

        protected virtual int GetTargetConnectors(LevelContentPool levelContent, Level level, int maxTiles)
        {
            var openEnds = level.GetOpenEndsCount();
            // Example: maxTiles 12, 5 tiles and 3 open ends give 5, capped to 4. With 8, 6 and 2
            // the result is 1, the floor.
            return Math.Max(1, Math.Min(4, maxTiles - level.TileCount - openEnds + 1));
        }

        public virtual bool Solvable(TilePool pool, LevelContentPool levelContent, Level level, IEnumerable<Tile.Connector> openends, int maxTiles)
        {
            return true;
        }
    }
}
