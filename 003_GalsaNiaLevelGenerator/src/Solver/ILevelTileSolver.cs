using System.Collections.Generic;

namespace GalsaNia.LevelGenerator.Solver
{
	/// <summary>
	/// Chooses the starting tile and grows a level one step at a time from its open ends.
	/// </summary>
	public interface ILevelTileSolver
	{
		/// <summary>
		/// Gets the origin.
		/// </summary>
		/// <returns>The origin.</returns>
		Tile GetOrigin (TilePool pool);

		/// <summary>
		/// Solve the specified level with the given TilePool.
		/// </summary>
		/// <param name="pool">TilePool.</param>
		/// <param name="levelContent">LevelContentPool.</param>
		/// <param name="level">The level</param>
		/// <param name="openends">Openends.</param>
		IEnumerable<TileSolution> Solve (TilePool pool, LevelContentPool levelContent, Level level, IEnumerable<Tile.Connector> openends, int maxTiles);

		/// <summary>
		/// Solvable the specified TilePool and levelContent.
		/// </summary>
		/// <param name="pool">TilePool.</param>
		/// <param name="levelContent">LevelContentPool.</param>
		/// <param name="openends">Openends.</param>
		/// <param name="maxTiles">Max amount of tiles.</param>
		bool Solvable (TilePool pool, LevelContentPool levelContent, Level level, IEnumerable<Tile.Connector> openends, int maxTiles);

		/// <summary>
		/// Determines whether this level is solved.
		/// </summary>
		/// <returns><c>true</c> if this instance is solved; otherwise, <c>false</c>.</returns>
		bool Solved (Level level, LevelContentPool content);
	}
}
