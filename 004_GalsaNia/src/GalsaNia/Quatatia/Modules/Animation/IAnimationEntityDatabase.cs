/*
 * Database contract that looks up an animation Entity by its string id.
 */
using GalsaNia.Animations;

namespace GalsaNia.Quatatia.Modules.Animation
{
    public interface IAnimationEntityDatabase
    {
        Entity GetEntityById (string id);
    }
}
