/*
 * Serializable achievement categories with the explicit values 0 to 2.
 */
using System;

namespace GalsaNia.Quatatia.Modules.Achievements
{
	[Serializable]
	public enum AchievementCategory
	{
		Products = 0,
		Quest = 1,
		Misc = 2
	}
}
