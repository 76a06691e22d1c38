/*
 * Parameters of a fetched friend gift, holding a single card number.
 */
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class FriendGiftFetchedParams
	{
		public int card { get; set; }
	}
}
