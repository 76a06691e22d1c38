

/*
 * Reply for a localization entry: its hash and the string value.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	public class GetLocalizationResponse
	{
		
		public GetLocalizationResponse ()
		{
		}
		
		public string hash
		{
			get;
			set;
		}

		public string value
		{
			get;
			set;
		}
		
		
	}
}
