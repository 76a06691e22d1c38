/*
 * The backend result of a finished job: the points granted and the related invite id.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class JobDoneResult
	{
		[JsonProperty("granted_points")]
		public int GrantedPoints { get; set; }

		[JsonProperty("invite_id")]
		public MongoId InviteId { get; set; }
	}
}
