/*
 * Two parameterless collision hooks, enter and exit, returning nothing.
 */
namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules
{
    public interface IPuzzleCollisionHandler
    {
        void OnCollisionEnter();
        void OnCollisionExit();
    }
}
