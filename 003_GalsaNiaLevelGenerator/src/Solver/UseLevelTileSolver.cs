/*
 * Makes sure each tile registered through AddTile appears in the level, at an open end whose hop
 * distance from the origin lies within a window scaled by maxTiles. Solve first tries to attach a
 * required tile directly. Failing that, it attaches an ordinary tile that could later join the
 * required one. With forceOneWay, it finally falls back to the base random placement. Solved only
 * checks that every required tile is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.LevelGenerator.Solver
{
    /// <summary> A level tile solver that places required tiles to the level.
    /// Also works as a RandomLevelTileSolver</summary>
    public class UseLevelTileSolver : RandomLevelTileSolver
    {
        /// <summary>
        /// Placement rules for one required tile; min and max are fractions of maxTiles that are
        /// turned into hop bounds.
        /// </summary>
        private class UseTileInfo
        {
            public Tile Tile;
            public bool ForceEntance;
            public List<Tile> ForbiddenPredecessors;
            private float _min;
            private float _max;

            public UseTileInfo(Tile tile, float min, float max, bool forceEntrance, List<Tile> forbiddenPredecessors = null)
            {
                Tile = tile;
                _min = min;
                _max = max;
                ForceEntance = forceEntrance;
                ForbiddenPredecessors = forbiddenPredecessors;
            }

            public int GetMinHops(int maxTiles)
            {
                // Example with maxTiles 20: min 0.5 gives Math.Round(2.5), which rounds to even,
                // so the result is 2 hops.
                return (int)Math.Round(_min * 0.25f * maxTiles);
            }

            public int GetMaxHops(int maxTiles)
            {
                // Example with maxTiles 20: max 1.0 gives 10 hops, the largest distance allowed.
                return (int)Math.Round(_max * 0.5f * maxTiles);
            }
        }

        /// <summary>
        /// Registration order sets priority, since Solve takes the first unplaced entry that
        /// qualifies.
        /// </summary>
        List<UseTileInfo> _useTile = new List<UseTileInfo>();

        /// <summary>
        /// Separate from the base class's private list; base results are copied into it.
        /// </summary>
        private List<TileSolution> _solutions = new List<TileSolution>();
        private bool _forceOneWay = false;

        public UseLevelTileSolver(int seed, bool forceOneWay = false)
            : base(seed)
        {
            _forceOneWay = forceOneWay;
        }

        public void AddTile(Tile tile, float min = 0.0f, float max = 1.0f, bool forceEntrance = false, List<Tile> forbiddenPredecessors = null)
        {
            _useTile.Add(new UseTileInfo(tile, min, max, forceEntrance, forbiddenPredecessors));
        }

        public override bool Solvable(TilePool pool, LevelContentPool levelContent, Level level, IEnumerable<Tile.Connector> openends, int maxTiles)
        {
            // Every required tile must already be placed or have some open end no farther than its
            // max hops. Min hops and free space are not checked here.
            var solvable = _useTile.All((useTileInfo) => (level.ContainsTileWithId(useTileInfo.Tile.Id) || openends.Any((openend) => level.GetHopsToOrigin(openend) <= useTileInfo.GetMaxHops(maxTiles))));
            solvable = solvable && openends.Count() > 0;

            return solvable;
        }

        public override bool Solved(Level level, LevelContentPool content)
        {
            // Unlike the base, ignores open ends and the content pool.
            return _useTile.All((useTileInfo) => level.ContainsTileWithId(useTileInfo.Tile.Id));
        }

        public override IEnumerable<TileSolution> Solve(TilePool pool, LevelContentPool levelContent, Level level, IEnumerable<Tile.Connector> openends, int maxTiles)
        {
            _solutions.Clear();
            // Picks the first unplaced required tile for which some open end passes every test: an
            // owner that is not forbidden, a compatible connector, free space, and a hop count
            // between min and max inclusive.
            var candidate = _useTile.FirstOrDefault(useTileInfo => !level.ContainsTileWithId(useTileInfo.Tile.Id) && openends.Any((openend) => (useTileInfo.ForbiddenPredecessors == null || !useTileInfo.ForbiddenPredecessors.Any(each => each.Id == openend.Owner.Id)) && useTileInfo.Tile.GetCompatibleConnector(openend, useTileInfo.ForceEntance) != null && level.IsSpace(useTileInfo.Tile, openend) && level.GetHopsToOrigin(openend) >= useTileInfo.GetMinHops(maxTiles) && !(level.GetHopsToOrigin(openend) > useTileInfo.GetMaxHops(maxTiles))));

            if (candidate != null)
            {
                // Open ends owned by a forbidden predecessor are skipped. This filter is also
                // applied in the candidate search above, so the candidate yields a connector.
                var compatibleConnector = openends.Where((open) => candidate.ForbiddenPredecessors == null || !candidate.ForbiddenPredecessors.Any(each => each.Id == open.Owner.Id)).Where((open) =>
                    level.GetHopsToOrigin(open) >= candidate.GetMinHops(maxTiles) && !(level.GetHopsToOrigin(open) > candidate.GetMaxHops(maxTiles))).Where((open) =>
                    candidate.Tile.GetCompatibleConnector(open, candidate.ForceEntance) != null).OrderByDescending((open) => level.GetHopsToOrigin(open)).Where((open) =>
                    level.IsSpace(candidate.Tile, open)).FirstOrDefault();

                // Among the qualifying open ends, the one farthest from the origin is chosen,
                // because ordering by hops descending comes before FirstOrDefault.
                if (compatibleConnector != null)
                    _solutions.Add(new TileSolution(candidate.Tile, compatibleConnector));
            }
            else
            {
                // The fallback keeps only the hop window, for required tiles that cannot be
                // attached directly yet.
                candidate = _useTile.FirstOrDefault(useTileInfo => !level.ContainsTileWithId(useTileInfo.Tile.Id) && openends.Any((openend) => level.GetHopsToOrigin(openend) >= useTileInfo.GetMinHops(maxTiles) && !(level.GetHopsToOrigin(openend) > useTileInfo.GetMaxHops(maxTiles))));
                if (candidate != null)
                {
                    // With ForceEntance set, only the required tile's entrance connectors are
                    // used.
                    IEnumerable<Tile.Connector> entrances = candidate.ForceEntance ? candidate.Tile.Connectors.Where(connector => connector.Entrance) : candidate.Tile.Connectors;
                    if (entrances != null)
                    {
                        foreach (var entrance in entrances)
                        {

                            foreach (var openend in openends)
                            {
                                // Treats the required tile's connector as an open end, so GetTiles
                                // finds tiles that could join it. It then keeps those that also
                                // attach to the level's open end, forming a bridge toward the
                                // required tile.
                                var tiles = GetTiles(pool, levelContent, level, entrance, maxTiles).Where((tile) => tile.Id != openend.Owner.Id && tile.GetCompatibleConnector(openend, false) != null && level.IsSpace(tile, openend));
                                if (tiles.Count() > 0)
                                    _solutions.Add(new TileSolution(tiles.ElementAt(_random.Next(0, tiles.Count())), openend));

                                // Returns on the first open end that yields a bridge, so at most
                                // one solution is produced.
                                if (_solutions.Count > 0)
                                    return _solutions;
                            }
                        }
                    }
                }

                // Without forceOneWay, an empty result is returned when no bridge exists.
                if (_solutions.Count == 0 && _forceOneWay)
                    _solutions.AddRange(base.Solve(pool, levelContent, level, openends, maxTiles));
            }

            return _solutions;
        }

        protected override int GetTargetConnectors(LevelContentPool levelContent, Level level, int maxTiles)
        {
            // Raising the base target makes the lower bound Math.Min(2, target) in GetTiles always
            // 2. With forceOneWay, both bounds are fixed to 2.
            if (_forceOneWay)
            {
                return 2;
            }
            else
            {
                return Math.Max(2, base.GetTargetConnectors(levelContent, level, maxTiles));
            }
        }
    }
}
