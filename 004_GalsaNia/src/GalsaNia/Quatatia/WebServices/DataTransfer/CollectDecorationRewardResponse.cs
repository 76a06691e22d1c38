/*
 * Reply carrying "next_charge_time", deserialized into an EpochTime.
 */
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	public class CollectDecorationRewardResponse
	{
		[JsonProperty("next_charge_time")]
		public EpochTime NextChargeTime;
		
		public CollectDecorationRewardResponse ()
		{

		}
	}
}
