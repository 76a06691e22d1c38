/*
 * A suggested friend with a numeric id, a name and a level; the avatar id sits in a nested
 * settings object under avatar_id.
 */
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class VOFriendSuggestion
    {
        public int Id { get; set; }

        [JsonProperty("username")]
        public string Name { get; set; }
        public int Level { get; set; }
        public FriendSuggestionSettings Settings { get; set; }
    }

    public class FriendSuggestionSettings
    {
        [JsonProperty("avatar_id")]
        public string AvatarId { get; set; }
    }
}
