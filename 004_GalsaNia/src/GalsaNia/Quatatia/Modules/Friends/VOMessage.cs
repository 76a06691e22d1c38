/*
 * A friend message: the sender id, the creation time as epoch time, and the text.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class VOMessage:IFriendMessage
	{
		public MongoId Sender { get; set; }
		public EpochTime Created { get; set; }
		public string Message { get; set; }

	}
}
