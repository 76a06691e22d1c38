/*
 * Serializable response carrying the template list that AchievementManager stores as its
 * achievement templates.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Achievements.DataTransfer
{
    [Serializable]
    public class GetAchievementsResponse
    {
        public GetAchievementsResponse()
        {
        }

        public List<VOAchievement> Achievements { get; set; }
    }
}
