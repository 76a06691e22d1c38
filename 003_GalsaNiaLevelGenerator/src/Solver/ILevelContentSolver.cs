using System.Collections.Generic;
namespace GalsaNia.LevelGenerator.Solver
{
	/// <summary>
	/// Places level content onto tiles of a level.
	/// </summary>
	public interface ILevelContentSolver
	{
		/// <summary>
		/// Solve the specified level and contentPool.
		/// </summary>
		/// <param name="level">The level to be solved.</param>
		/// <param name="contentPool">The content pool to be used.</param>
		IEnumerable<ContentSolution> Solve (Level level, LevelContentPool contentPool, Tile tile, int maxTiles);

		/// <summary>
		/// Determines whether this level is solved.
		/// </summary>
		/// <returns><c>true</c> if this instance is solved; otherwise, <c>false</c>.</returns>
		bool Solved (Level level, LevelContentPool content);

		/// <summary>
		/// Determines whether this level is probably solvable.
		/// </summary>
		/// <returns><c>true</c> if this instance is probably solvable; otherwise, <c>false</c>.</returns>
		/// <param name="level">The level to be tested.</param>
		/// <param name="content">The given content to be used.</param>
		bool ProbablySolvable (Level level, LevelContentPool content);
	}
}
