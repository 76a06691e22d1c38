/*
 * Exposes a single read-only flag, GameStarted.
 */
namespace GalsaNia.Quatatia.Modules.Intro
{
    public interface IIntroManager
    {
        bool GameStarted { get; }
    }
}
