/*
 * Deserialized record of a user's progress on one achievement: its id from the JSON "_id" field
 * and the level reached, which uses Json.NET's default name mapping.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Achievements
{
    public class VOUserAchievementProgress : IUserAchievementProgress
    {
        public VOUserAchievementProgress()
        {
        }

        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        public int Level { get; set; }
    }
}
