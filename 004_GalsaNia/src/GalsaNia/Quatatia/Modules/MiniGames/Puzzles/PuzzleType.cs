namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    /// <summary>
    /// Kinds of puzzle.
    /// </summary>
    public enum PuzzleType
    {
        Move,
        Maze,
        Switch,
        /// <summary>
        /// Not tied to one kind of part; the editor's default for a new puzzle.
        /// </summary>
        Free
    }
}
