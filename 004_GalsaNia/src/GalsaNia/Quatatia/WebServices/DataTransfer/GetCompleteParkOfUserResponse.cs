/*
 * Wrapper for the full park, held in the park property as a VOPark.
 */
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	public class GetCompleteParkOfUserResponse
	{
		public GetCompleteParkOfUserResponse()
		{

		}

		public VOPark park { get; set; }
		
	}
}
