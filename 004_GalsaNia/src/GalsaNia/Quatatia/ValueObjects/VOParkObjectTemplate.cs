/*
 * Base type for object templates, carrying only the Mongo id read from "_id".
 */
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;
using System;

namespace GalsaNia.Quatatia.ValueObjects
{
	[Serializable]
	[JsonObject]
	public class VOParkObjectTemplate
	{
		public VOParkObjectTemplate()
		{

		}

		[JsonProperty("_id")]
		public MongoId Id { get; set; }
	}
}
