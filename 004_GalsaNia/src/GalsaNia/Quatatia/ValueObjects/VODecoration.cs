/*
 * Placed decoration whose TemplateId is its decoration_id. A converter's Create always returns a
 * fresh VODecoration, whatever the JSON object holds.
 */
using System;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.ValueObjects
{
	public class VODecoration : VOParkObject
	{
		public string decoration_id { get; set; }
		public override string TemplateId { get { return decoration_id; } }
	}

	public class VODecorationConverter : Helper.JsonCreationConverter<VODecoration>
	{
		protected override VODecoration Create( Type objectType, JObject jObject )
		{
			return new VODecoration();
		}
	}
}
