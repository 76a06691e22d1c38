/*
 * Builds a level outward from an origin tile, working on copies of the tile and content pools.
 * Each round, SolveOneTile places the tiles proposed by the first unsolved tile solver and fills
 * each placed tile with content. It also prunes tiles whose open ends nothing can fit. A
 * non-positive result rebuilds the level from a new origin. Generate loops until every solver
 * reports solved or 1000 rounds pass, while GenerateStepByStep does one round per call on its own
 * pools. _prevTileSolutions undoes a placement when a solver repeats its last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalsaNia.Core.Utils;
using GalsaNia.LevelGenerator.Solver;

namespace GalsaNia.LevelGenerator
{
	public class Generator
	{
		/// <summary>
		/// Counts rounds across restarts, so an unsolvable setup ends with _solved still false.
		/// </summary>
		private const int MAX_ROUNDS = 1000;

		private TilePool _tiles;
		private LevelContentPool _content;
		private Level _level;
		private List<ILevelTileSolver> _tileSolvers = new List<ILevelTileSolver> ();
		private List<ILevelContentSolver> _contentSolvers = new List<ILevelContentSolver> ();

		/// <summary>
		/// Origins chosen for each new level; cleared at the start of Generate.
		/// </summary>
		private HashSet<Tile> _usedStartTile = new HashSet<Tile> ();
		/// <summary>
		/// Placements made since the last new level, newest on top. SolveOpenEnds compares each
		/// proposal against the top entry.
		/// </summary>
		private Stack<TileSolution> _prevTileSolutions = new Stack<TileSolution> ();

		/// <summary>
		/// When true, placed tiles are taken out of the working pool and put back on removal.
		/// Otherwise each placement uses a new copy of the solution's tile.
		/// </summary>
		private bool _removeFromPool;
		private int _maxTiles;

		private TilePool _stepTilePool;
		private LevelContentPool _stepContentPool;
		private int _step = 0;

		public Level Level
		{
			get
			{
				return _level;
			}
		}

		private bool _solved;
		private int _retrys;

		public Generator (TilePool tiles, LevelContentPool levelContent, int maxTiles = 50, bool removeFromPool = false)
		{
			_tiles = tiles;
			_content = levelContent;
			_maxTiles = maxTiles;
			_removeFromPool = removeFromPool;
		}

		public void AddTileSolver(ILevelTileSolver solver)
		{
			_tileSolvers.Add(solver);
		}

		public void AddContentSolver(ILevelContentSolver contentSolver)
		{
			_contentSolvers.Add(contentSolver);
		}

		public void Generate()
		{
			Logger.Log (string.Format ("[LvlGen] started level generation content:{0}", _content.Count));
            Logger.ResetTime();

			_usedStartTile.Clear ();

			int round = 0;
			int step = 0;
			_retrys = 0;
			_solved = false;

			TilePool tiles = new TilePool (_tiles);
			LevelContentPool levelContent = new LevelContentPool (_content);

			CreateNewLevel (tiles, levelContent);

			// A result of 0 (no change) also counts as failure here, so a round without progress
			// restarts the level. step counts rounds since the last restart.
			while (!_solved) {
				round++; step++;

				int ret = SolveOneTile (tiles, levelContent, false);

				if (ret <= 0) {
					Restart (out tiles, out levelContent);
					step = 0; _retrys++;
				}

				UpdateSolveFlag (levelContent);

				if (round >= MAX_ROUNDS)
					break;
			}

			_prevTileSolutions.Clear ();

			if (_solved) Logger.TimeLog(string.Format ("[LvlGen] generating level finish after {0} rounds, {1} steps, {2} tiles, content: {3}/{4} and {5} retrys;", round, step, _level.TileCount, _level.ContentCount, _level.Tiles.Sum (tile => tile.ContentSpaces.Sum (space => space.Value.Count)), _retrys));
			else Logger.TimeLog(string.Format ("[LvlGen] generating level failed with {0} open ends, after {1} rounds, {2} steps, {3} tiles, content: {4}/{5} and {6} retrys;", _level.GetOpenEndsCount(), round, step, _level.TileCount, _level.ContentCount, _level.Tiles.Sum (tile => tile.ContentSpaces.Sum (space => space.Value.Count)), _retrys));
		}

		private void nop()
		{
		}

		private void UpdateSolveFlag(LevelContentPool content)
		{
			// All returns true on an empty list, so with no solvers registered the level counts as
			// solved after the first round.
			_solved = _tileSolvers.All (solver => solver.Solved (_level, content)) && 
				_contentSolvers.All (solver => solver.Solved (_level, content));
		}

		public bool GenerateStepByStep()
		{
			_step++;

			// The first call lazily builds the step pools and level. Later restarts here never
			// touch _retrys or _maxTiles.
			if (_stepTilePool == null)
				RestartStepByStep ();

			if (!_solved) {
				if (SolveOneTile (_stepTilePool, _stepContentPool, true) <= 0) RestartStepByStep ();

				UpdateSolveFlag (_stepContentPool);
				return true;
			} else {
				
				Logger.Log (string.Format ("[LvlGen] generating level finish"));
				return false;
			}
		}

		private void RestartStepByStep()
		{
			_stepTilePool = new TilePool(_tiles);
			_stepContentPool = new LevelContentPool (_content);

			CreateNewLevel (_stepTilePool, _stepContentPool);
		}

		/**
		 * tiles to a openend, step if tile was retrieved from an external mechanism, tile will be used
		 * returns negativ on failure, positiv on success
		 * */
		private int SolveOneTile(TilePool tiles, LevelContentPool levelContent, bool step = false)
		{
			var open = _level.GetOpenEnds ();

			var opensolved = SolveOpenEnds (tiles, levelContent, open);

			// Result codes: -2 means a tile solver can neither finish nor continue, -1 means a
			// dead end is on the origin, 0 means nothing changed, 1 means progress, and 2 means
			// dead-end tiles were removed.
			int ret = 0;

			// check if there exist a current tilesolver, that is not solved nor can solve more tiles
			if (_tileSolvers.Any (tileSolver => !tileSolver.Solved (_level, levelContent) && 
				!tileSolver.Solvable (tiles, levelContent, _level, _level.GetOpenEnds (), _maxTiles)))
			{
				ret = -2;
			} else if (!opensolved)
			{
				// if no openends remain, use content solver to at least solve non deadEnd content
				if (open.Count () == 0 && _contentSolvers.All (e => e.Solved (_level, levelContent) || e.ProbablySolvable (_level, levelContent)))
				{
					foreach (var tile in _level.Tiles) {
						SolveContent (levelContent, tile);
						if (levelContent.Count == 0)
						{
							ret = 1; // due may solves floateng contents
							break;
						}
					}
				} else
				{
					foreach (Tile.Connector connector in open) {

						// check, if open end has potentialy compatible not used tile waiting to fit on this place
						// means: does not look for content compatibility
						if (tiles.GetCompatible (connector, int.MinValue, int.MaxValue).Any (tile => _level.IsSpace (_level.GetTargetBounds (tile, connector))))
							continue;
						// Once -1 is set it sticks for the rest of the loop and blocks later
						// removals, which makes the caller restart.
						if (_level.IsOrigin (connector.Owner))
							ret = -1;

						if (ret >= 0) {
							// Every tile RemoveTile reports goes back to the pool when pooling is
							// on, and content left dead is then recovered.
							var removedTiles = _level.RemoveTile (connector.Owner);
							foreach (var removedTile in removedTiles) {
								if (_removeFromPool)
									PutTileBack (tiles, removedTile);
							}

							RecoverDeadContrent (levelContent);
							ret = 2;
						}
					}
				}
			} else ret = 1;
			return ret;
		}
		
		private void Restart(out TilePool tiles, out LevelContentPool levelContent)
		{
			tiles = new TilePool (_tiles);
			levelContent = new LevelContentPool (_content);

			CreateNewLevel (tiles, levelContent);

			// Generate calls Restart before incrementing _retrys, so this sees 0, 10, 20 and grows
			// _maxTiles on the 1st, 11th and 21st restart; for example, 50 becomes 51 on the
			// first.
			if (_retrys % 10 == 0) {
				_maxTiles++;
			}
		}

		private void RecoverDeadContrent(LevelContentPool levelContent)
		{
			// Snapshot taken before any RemoveContent call, so the loop walks the dead content as
			// it was found.
			List<KeyValuePair<ILevelContent, Cuboid>> removingTiles = new List<KeyValuePair<ILevelContent, Cuboid>> (_level.GetDeadContent ());

			foreach (var content in removingTiles) {
				_level.RemoveContent (content.Key);

				// Only content from the original pool is returned, so the working pool never gains
				// items Generate did not start with.
				if (_content.Contains (content.Key))
					levelContent.Add (content.Key);
			}
		}

		private void CreateNewLevel(TilePool tiles, LevelContentPool levelContent)
		{
			_prevTileSolutions.Clear ();

			Tile originTile = null;
			// The inner loop asks the solvers in order and keeps the first non-null origin.
			for (int i = 0; (originTile == null || _usedStartTile.Contains (originTile)) && i < 10; i++) {
				for (int j = 0; originTile == null && j < _tileSolvers.Count; j++) {
					originTile = _tileSolvers [j].GetOrigin (tiles); 
				}
			}

			_level = new Level (originTile);

			if (_removeFromPool)
				tiles.Remove (originTile);

			_usedStartTile.Add (originTile);

			SolveContent (levelContent, originTile);
		}

		// put tile curently not available back in tilepool
		private void PutTileBack(TilePool tiles, Tile tile)
		{
			// The Contains check keeps a tile from being added twice, and Reset runs only on tiles
			// actually returned.
			if (!tiles.Contains (tile)) {
				tile.Reset ();
				tiles.Add (tile);
			}
		}

		private bool TileSolutionEquals(TileSolution a, TileSolution b)
		{
			return a.Tile.Id.Equals (b.Tile.Id) && a.Target.Equals(b.Target);
		}

		/**
		 * 
		 *  returns true if something changed
		 * */
		private bool SolveOpenEnds(TilePool tiles, LevelContentPool levelContent, IEnumerable<Tile.Connector> openends)
		{
			bool change = false;

			IEnumerable<TileSolution> tileSolutions = null;

			for (int i = 0; i < _tileSolvers.Count && (tileSolutions == null || tileSolutions.Count () == 0); i++) {
				// add solutions while they exist
				if (!_tileSolvers [i].Solved (_level, levelContent))
					tileSolutions = _tileSolvers [i].Solve (tiles, levelContent, _level, openends, _maxTiles);
			}

			if (tileSolutions != null && tileSolutions.Count () > 0) {
				foreach (TileSolution tileSolution in tileSolutions) {

					// use solution from last round. if exist means: there was a alternative solution on last level state and is used, because solution removes tile
					if (_prevTileSolutions.Count > 0 && TileSolutionEquals(_prevTileSolutions.Peek(), tileSolution))
					{
						_prevTileSolutions.Pop();

						// remove the most recently added tile
						var lastTile = _level.Tiles.Last ();
						// Undoes that placement by removing the level's last tile. Returning false
						// ends the batch, so SolveOneTile sees no placement this round.
						_level.RemoveTile (lastTile);

						if (_removeFromPool)
							PutTileBack (tiles, lastTile);

						RecoverDeadContrent (levelContent);

						return false;
					}

					Tile tile = null;
					if (_removeFromPool) {
						tile = tiles.FirstOrDefault (t => t.Equals (tileSolution.Tile));
						if (tile != null) tiles.Remove (tile);
					}
					else
						tile = new Tile (tileSolution.Tile, true);

					// The target is looked up in the live level by connector and owner bounds, so
					// AddTile gets the level's own connector. FirstOrDefault yields null if none
					// matches.
					var target = _level.GetOpenEnds ().FirstOrDefault (c => c.Bounds.Equals (tileSolution.Target.Bounds) && c.Owner.Bounds.Equals(tileSolution.Target.Owner.Bounds));
					_prevTileSolutions.Push (tileSolution);

					_level.AddTile (tile, target);
					SolveContent (levelContent, tile);

					change = true;
				}
			}

			return change;
		}

		List<ContentSolution> _contentSolutions = new List<ContentSolution> ();

		// try to add all possible contents until something changes of no content could be added anymore
		private void SolveContent(LevelContentPool levelContent, Tile tile)
		{
			_contentSolutions.Clear ();

			for (int i = 0; i < _contentSolvers.Count; i++) {
				if (!_contentSolvers[i].Solved (_level, levelContent))
					_contentSolutions.AddRange (_contentSolvers[i].Solve (_level, levelContent, tile, _maxTiles));
			}

			foreach (ContentSolution solution in _contentSolutions) {
				// Content leaves the pool only when AddContent accepts it; rejected solutions keep
				// it available.
				if (_level.AddContent (solution.Content, solution.Target))
					levelContent.Remove (solution.Content);
			}

			_contentSolutions.Clear ();
		}
	}
}
