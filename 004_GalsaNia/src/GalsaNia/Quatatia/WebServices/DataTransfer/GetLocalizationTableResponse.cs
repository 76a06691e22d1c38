/*
 * Reply holding the localization table in Loca as an AnnoyingIosHashtable.
 */
using GalsaNia.Quatatia.Services;
using System;

namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	[Serializable()]
	public class GetLocalizationTableResponse
	{
		public GetLocalizationTableResponse ()
		{

		}

		public AnnoyingIosHashtable Loca { get; set; }
	}
}
