/*
 * Callback type that receives an AchievementTask and the ICondition whose progress changed.
 */
using GalsaNia.Quatatia.Modules.Triggers.Conditions;

namespace GalsaNia.Quatatia.Modules.Achievements
{
	public delegate void AchievementProgressChange (AchievementTask achievement, ICondition condition);
}
