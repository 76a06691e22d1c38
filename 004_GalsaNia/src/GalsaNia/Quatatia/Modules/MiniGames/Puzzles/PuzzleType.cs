namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    /// <summary>
    /// Kinds of puzzle.
    /// </summary>
    public enum PuzzleType
    {
        Move,
        Maze,
        Switch
    }
}
