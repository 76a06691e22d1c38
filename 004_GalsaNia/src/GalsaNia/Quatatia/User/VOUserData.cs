/*
 * One entry of the all-users list: user id, username and unique id.
 */
using System;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.User
{
	public class VOUserData {

		[JsonProperty("user_id")]
		public String UserId { set; get; }

		public String Username { set; get; }

		public String UUid { set; get; }
	}
}
