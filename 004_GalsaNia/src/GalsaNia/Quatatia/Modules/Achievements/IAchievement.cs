/*
 * Achievement contract: a settable MongoId plus a read-only array of VOAchievementLevel entries.
 */
using UnityEngine;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Achievements
{
	public interface IAchievement
	{
		MongoId Id { get; set; }
		VOAchievementLevel[] AchievementLevels { get; }
	}
}
