/*
 * Exposes the user's level, grants xp with an optional visual effect at a world position, and
 * finds the level template for a given xp or level number.
 */
namespace GalsaNia.Quatatia.User.Level
{
    using ValueObjects;
    using UnityEngine;

    public interface IUserLevelProvider
    {
        // #### EXPOSED PROPERTIES ####

        ILevel Level { get; }

        // #### PUBLIC METHODS ####

        void GrantXp(int xp, Vector3 effectWorldPos, bool visualize = true);

        VOLevelTemplate GetLevelTemplateByXp(long xp);
        VOLevelTemplate GetLevelTemplateByLevel(int level);
    }
}
