/*
 * Request type for the localization table; it has no fields.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	public class GetLocalizationTableRequest
	{
		public GetLocalizationTableRequest ()
		{
		}
	}
}
