using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.LevelGenerator.Solver
{
	/// <summary>
	/// A recursive backtracking level solve.
	/// 
	/// Open ends are called A and B.
	/// 
	/// Starting from A or B, a tile with two connectors will be added.
	/// 
	/// This will be continued in a recursive way until a tile connecting both ends is found.
	/// 
	/// This class is in experimental stage!
	/// </summary>
	public class SplitAndMeetLevelTileSolver : ILevelTileSolver
	{
		/// <summary>
		/// Upper bound on TryFindConnection calls within one Solve call; once reached, every
		/// further call returns false and the search unwinds.
		/// </summary>
		private const int MAX_ROUNDS = 10000;

		/// <summary>
		/// The random generator
		/// </summary>
		private System.Random _random;

		/// <summary>
		/// Set true if the level is solved
		/// </summary>
		private bool _solved;

		/// <summary>
		/// The tile count where split is starting
		/// </summary>
		private int _split;

		/// <summary>
		/// The tile count where both sides should met
		/// </summary>
		private int _meet;

		/// <summary>
		/// The number of rounds.
		/// </summary>
		private int _round;

		/// <summary>
		/// If true, the subtiles will be removed from the pool.
		/// </summary>
		private bool _removeFromPool;

		/// <summary>
		/// Solutions
		/// </summary>
		List<TileSolution> _solutions = new List<TileSolution>();

		/// <summary>
		/// Initializes a new instance of the <see cref="LevelGenerator.Solver.SplitAndMeetLevelTileSolver"/> class.
		/// </summary>
		/// <param name="split">The tile count where split is starting</param>
		/// <param name="meet">The tile count where both sides should met</param>
		public SplitAndMeetLevelTileSolver (int seed, int split, int meet, bool removeFromPool = false)
		{
			_split = split;
			_meet = meet;
			_removeFromPool = removeFromPool;
			_random = new System.Random (seed);
		}

		/// <summary>
		/// Determines whether this level is solved
		/// </summary>
		/// <param name="level">The level to solve</param>
		/// <param name="content">The content to consume</param>
		/// <returns><c>true</c> if this instance is solved; otherwise, <c>false</c>.</returns>
		public bool Solved (Level level, LevelContentPool content)
		{
			return _solved;
		}

		/// <summary>
		/// Gets the origin tile for the specified pool.
		/// </summary>
		/// <returns>The origin.</returns>
		/// <param name="pool">The pool to get the origin.</param>
		public Tile GetOrigin (TilePool pool)
		{
			_solved = false;

			// Only dead-end tiles with a single connector can start a level, so the first tile
			// opens exactly one end.
			var possibilities = pool.Where (tile => tile.Connectors.Count == 1);
			// ElementAt throws when no tile in the pool has exactly one connector, since the upper
			// bound of Next is then zero.
			return possibilities.ElementAt (_random.Next (0, possibilities.Count ()));
		}

		public IEnumerable<TileSolution> Solve (TilePool pool, LevelContentPool levelContent, Level level, IEnumerable<Tile.Connector> openends, int maxTiles)
		{
			_round = 0;
			_solutions.Clear ();

			// Content is still waiting but there is nowhere to attach a tile, so an empty solution
			// list is returned.
			if (levelContent.Count > 0 && openends.Count () == 0) {
				return _solutions;
			}

			var levelSolutions = new List<Level> ();
			// Remaining content minus the extra open ends, never below 1; with 5 content items and
			// 3 open ends the target is 5 - 2 = 3.
			int target = Math.Max (1, levelContent.Count - (openends.Count () - 1));

			// The split-and-meet search only runs past the split count, with a target of at least
			// 2 and before a meet succeeded; if it is skipped or fails, one random tile is placed
			// instead.
			if (level.Tiles.Count () <= _split || target < 2 || _solved || !TryFindConnection (levelSolutions, _solutions, pool, levelContent, level, openends, maxTiles,0) || (_solved && levelSolutions.Count == 0)) {
				foreach (var openend in openends) {
					IEnumerable<Tile> possibilities = null;

					// Before the split, only two-connector tiles with a north connector are
					// offered, so the path keeps extending.
					if (level.Tiles.Count () < _split) {
						possibilities = pool.GetCompatible (openend, 2, 2).Where (tile => tile.GetConnectorsNorth().Any ());
					}

					if (level.Tiles.Count () == _split) {
						// Exactly at the split, three-connector tiles are used to open a second
						// branch.
						possibilities = pool.GetCompatible (openend, 3, 3);
					}

					if (level.Tiles.Count () > _split) {
						possibilities = pool.GetCompatible (openend, Math.Min (2, target), Math.Max (1, target));
					}

					// Drops candidates whose placed bounds would overlap occupied space.
					possibilities = possibilities.Where (candidate => level.IsSpace (level.GetTargetBounds (candidate, openend)));


					if (possibilities != null && possibilities.Count () > 0) {
						var tile = possibilities.ElementAt (_random.Next (0, possibilities.Count ()));
						_solutions.Add (new TileSolution (tile, openend));
						// At most one tile is added per call, on the first open end that has any
						// candidate.
						break;
					}
				}
			}
			
			return _solutions;
		}

		private bool AllOpenEndsSolveable(TilePool pool, Level level, int maxTiles){
			var openends = level.GetOpenEnds ();
			// Tiles still allowed after the current tiles and one closing tile per extra open end.
			int target = maxTiles-(level.Tiles.Count () + (openends.Count () - 1));
			foreach (var openend in openends) {

				// Fails as soon as one open end has no compatible tile that fits in free space.
				if (pool.GetCompatible (openend, Math.Min (2, target), Math.Max (1, target)).Where (candidate => level.IsSpace (level.GetTargetBounds (candidate, openend))).Count () == 0) {
					return false;
				}
			}
			return true;
		}

		private bool TryFindConnection(List<Level> levelSolutions, List<TileSolution> solutions, TilePool pool, LevelContentPool levelContent, Level level, IEnumerable<Tile.Connector> openEnds, int maxTiles, int depth){
			++_round;

			// Searches only while exactly two ends (A and B) are open, the depth has not passed
			// the meet count and the tile limit is not reached.
			if (_round < MAX_ROUNDS && depth <= _meet && openEnds.Count () == 2 && pool.Count > 0 && level.Tiles.Count () < maxTiles) {
				var localPool = pool;
				var localLevelContent = levelContent;
				var localLevel = depth == _meet ? new Level (level) : level;
				var localOpenends = openEnds;

				/// If Meet, find a connectable tile
				if (depth == _meet) {
					var connectables = Connectables (localPool, localLevel, localOpenends);
					if (connectables.Count () > 0) {
						var first = connectables.First ();
						// The tile is added to the level before the open-end check, which reads
						// the changed level.
						localLevel.AddTile (first.Tile, first.Target);
						if (AllOpenEndsSolveable (localPool, localLevel, maxTiles)) {
							solutions.Add (first);
							levelSolutions.Add (localLevel);
							_solved = true;
							return true;
						} else {
							return false;
						}
					} else {
						return false;
					}

				} else {

					var possibleAandB = new Dictionary<Tile.Connector, List<Tile>>();

					/// Next nodes with two connectors for each of the open ends
					foreach (var localOpenend in localOpenends) {
						var permutations = localPool.GetCompatible (localOpenend, 2, 2).Where (candidate => localLevel.IsSpace (localLevel.GetTargetBounds (candidate, localOpenend)));
						if (permutations != null && permutations.Count () > 0) {
							if (!possibleAandB.ContainsKey (localOpenend))
								possibleAandB.Add (localOpenend, new List<Tile>());

							possibleAandB [localOpenend].AddRange (permutations);

						} else {
							// If either open end has no fitting two-connector tile, this branch
							// cannot reach the meet depth and is abandoned.
							return false;
						}
					}

					if (possibleAandB.Count > 0) {
						foreach (var openEnd in possibleAandB.Keys) {

							// Candidates are tried in random order so repeated runs with different
							// seeds give different paths.
							foreach(var nextTile in possibleAandB[openEnd].OrderBy(_=>_random.Next())){

								// Each try works on copies of the level and content, so a failed
								// branch leaves the caller's state unchanged; the pool is copied
								// only when tiles are consumed.
								TilePool nextPool = _removeFromPool ? new TilePool(localPool): localPool ;
								LevelContentPool nextLevelContent = new LevelContentPool (localLevelContent);
								var next_level = new Level (localLevel);

								var next_openEnds = next_level.GetOpenEnds ();
								// The tile is looked up by its index in the original pool, which
								// the copied pool keeps until the removal below.
								var tile = nextPool [localPool.IndexOf (nextTile)];

								if (_removeFromPool)
									nextPool.Remove (tile);
								else 
									tile = new Tile (tile, true);

								// The open end is matched by equality on the copied level, because
								// the dictionary key belongs to the parent level.
								var target = next_openEnds.FirstOrDefault (c => c.Equals (openEnd));

								next_level.AddTile (tile, target);

								if (TryFindConnection (levelSolutions, solutions, nextPool, nextLevelContent, next_level, next_level.GetOpenEnds (), maxTiles, depth + 1)) {
									// Steps are added while unwinding, deepest first; the depth 0
									// call reverses them into placement order.
									solutions.Add (new TileSolution (tile, target));
									if (depth == 0)
										solutions.Reverse ();
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}

		private IEnumerable<TileSolution> Connectables(TilePool pool, Level level, IEnumerable<Tile.Connector> openends){
			var possibilities = new List<TileSolution> ();
			foreach (var permutation in GetPermutaions(openends)) {

				// A meeting tile needs more than two connectors, must match both open ends, and
				// must land on the same place from either end.
				foreach (var tile in pool.Where (tile => tile.Connectors.Count > 2 && tile.GetCompatibleConnector (permutation.Key, false) != null && tile.GetCompatibleConnector (permutation.Value, false) != null && level.IsSpace (level.GetTargetBounds (tile, permutation.Key)) && level.GetTargetBounds (tile, permutation.Key).SamePlace (level.GetTargetBounds (tile, permutation.Value)))) {
					possibilities.Add (new TileSolution (tile, permutation.Key));
				}
			}
			return possibilities;
		}


		/// <summary>
		/// Returns each unordered pair of distinct open ends once; for ends A and B only (A, B) is
		/// kept.
		/// </summary>
		private IEnumerable<KeyValuePair<Tile.Connector, Tile.Connector>> GetPermutaions(IEnumerable<Tile.Connector> openends){
			var permutations = new List<KeyValuePair<Tile.Connector, Tile.Connector>> ();

			foreach (var connectorA in openends) {

				foreach (var connectorB in openends) {
					if (connectorA != connectorB) {

						if (!permutations.Any (permutation => (permutation.Key == connectorA && permutation.Value == connectorB) || (permutation.Key == connectorB && permutation.Value == connectorA))) 
							permutations.Add(new KeyValuePair<Tile.Connector, Tile.Connector> (connectorA, connectorB));

					}

				}
			}
			return permutations;
		}

		public bool Solvable(TilePool pool, LevelContentPool levelContent, Level level, IEnumerable<Tile.Connector> openends, int maxTiles)
		{
			throw new System.NotSupportedException ();
		}
	}
}
