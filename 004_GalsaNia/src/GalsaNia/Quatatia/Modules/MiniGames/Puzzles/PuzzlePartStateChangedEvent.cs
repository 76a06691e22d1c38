/*
 * A parameterless void callback type that signals a puzzle part state change.
 */
namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    public delegate void PuzzlePartStateChangedEvent();
}
