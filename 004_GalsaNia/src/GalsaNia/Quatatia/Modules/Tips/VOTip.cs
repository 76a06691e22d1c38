/*
 * Tip record read from JSON with its id under "_id". Initialize must run before any step's Parent
 * is used. Name is looked up once from "tips_<id>_name" and then cached.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Tips
{
	[Serializable]
	public class VOTip : ITip
	{
		public VOTip()
		{
			
		}

		public void Initialize()
		{
			foreach (var step in Steps)
			{
				step.Parent = this;
			}
		}
		
		[Newtonsoft.Json.JsonProperty("_id")]
		public GalsaNia.Quatatia.Modules.Mongo.MongoId Id { get; set; }

		private string _name;

		public string Name
		{
			get
			{
				if (_name == null)
				{
					_name = Services.Loca.Get("tips_" + (string) Id + "_name");
				}
				return _name;
			}
		}

		public List<VOTipStep> Steps { get; set; }
	}
}
