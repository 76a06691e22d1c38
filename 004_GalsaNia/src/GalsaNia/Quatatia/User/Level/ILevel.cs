/*
 * Read-only level progress: level number, total xp, xp values for the current and next level, the
 * level template, and a cap flag.
 */
namespace GalsaNia.Quatatia.User.Level
{
    using Modules.Advisor;
    using UnityEngine;
    using ValueObjects;

    public interface ILevel
    {
        int Level { get; }
        long Xp { get; }
        long CurrentLevelXp { get; }
        long NextLevelXp { get; }
        VOLevelTemplate CurrentLevelTemplate { get; }
        bool MaxLevelReached { get; }        
    }
}
