/*
 * Callback type that receives the AchievementTask that has been fulfilled.
 */
namespace GalsaNia.Quatatia.Modules.Achievements
{
	public delegate void AchievementFulfilled (AchievementTask achievement);
}
