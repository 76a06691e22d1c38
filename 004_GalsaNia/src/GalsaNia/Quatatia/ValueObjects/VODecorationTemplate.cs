/*
 * Template record for decorations: on top of the inherited template id it holds a decoration type,
 * a list of navigation node types read from "ground_types", and a float read from
 * "decoration_value".
 */
using GalsaNia.Quatatia.Park;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.ValueObjects
{
	[JsonObject]
	[Serializable]
	public class VODecorationTemplate : VOParkObjectTemplate
	{
		public VODecorationTemplate()
		{

		}

		public DecorationType decoration_type { get; set; }

		[JsonProperty("ground_types")]
		public List<Terrain.Navigation.NavigationNodeType> GroundTypes { get; set; }

		[JsonProperty("decoration_value")]
		public float DecorationValue { get; set; }
	}
	
}
