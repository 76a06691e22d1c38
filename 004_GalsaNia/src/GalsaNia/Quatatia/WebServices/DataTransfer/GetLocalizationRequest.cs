
/*
 * Request for a localization entry, identified by its hash string.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	public class GetLocalizationRequest
	{
		
		public GetLocalizationRequest ()
		{
		}
		
		public string hash
		{
			get;
			set;
		}
	}
}
