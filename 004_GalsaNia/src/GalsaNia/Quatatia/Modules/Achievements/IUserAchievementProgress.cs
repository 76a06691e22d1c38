/*
 * Per-user achievement progress: a settable MongoId paired with a settable integer level.
 */
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Achievements
{
    public interface IUserAchievementProgress
    {
        MongoId Id { get; set; }
		int Level { get; set; }
    }
}
