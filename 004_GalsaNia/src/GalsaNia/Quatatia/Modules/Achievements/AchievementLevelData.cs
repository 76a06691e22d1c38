/*
 * Pairs an achievement task with a level number; the constructor stores both in public fields.
 */
using GalsaNia.Core.Service;
using GalsaNia.Core;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Achievements
{
    public class AchievementLevelData
    {
        public int Level;
        public AchievementTask Achievement;

        public AchievementLevelData(AchievementTask achievement, int level)
        {
            Achievement = achievement;
            Level = level;
        }
    }
}
