/*
 * Manager contract that returns finished progress records as a list, and active AchievementTask
 * entries filtered by AchievementCategory.
 */
using GalsaNia.Core.Game;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Achievements
{
    public interface IAchievementManager
    {
        List<IUserAchievementProgress> GetFinishedAchievements ();
        List<AchievementTask> GetActiveAchievements (AchievementCategory category);
    }
}
