/*
 * One tip step. Parent is assigned by VOTip.Initialize, and Description is looked up once from
 * StepId plus "_description" and then cached.
 */
using System;


namespace GalsaNia.Quatatia.Modules.Tips
{
	[Serializable]
	public class VOTipStep
	{
		public VOTipStep()
		{
			
		}

		[Newtonsoft.Json.JsonProperty("step_id")]
		public string StepId { get; set; }

		public string Image { get; set; }

		public ITip Parent { get; set; }

		private string _description;
		public string Description
		{
			get
			{
				if (_description == null)
				{
					_description = Services.Loca.Get(StepId + "_description");
				}
				return _description;
			}
		}
	}
}
