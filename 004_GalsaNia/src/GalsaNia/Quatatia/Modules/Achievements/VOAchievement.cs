/*
 * Deserialized achievement definition. Its id maps from the JSON "_id" field and its levels from
 * "achievement_levels". Its category is read and written as the enum's name string, not its
 * number, through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Achievements
{
    [System.Serializable]
    public class VOAchievement : IAchievement
    {
        public VOAchievement()
        {
        }

        [JsonProperty("_id")]
        public MongoId     Id                  { get; set; }
        [JsonProperty("achievement_levels")]
        public VOAchievementLevel[]  AchievementLevels   { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public AchievementCategory Category    { get; set; }
    }
}
