/*
 * A backend reply with friend points to fetch, the current invite count and the ids of friends who
 * have messages.
 */
using GalsaNia.Quatatia.Modules.Friends.Points;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Friends.Backend
{
	public class GetFriendNewsResponse
	{
		public List<PointsToFetch> Points { get; set; }

		[JsonProperty("current_invites")]
		public int CurrentInvites { get; set; }

		[JsonProperty("friends_with_messages")]
		public List<MongoId> FriendsWithMessages { get; set; }
    }
}
