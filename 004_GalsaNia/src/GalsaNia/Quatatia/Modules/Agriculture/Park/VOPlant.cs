/*
 * Persisted state of one placed plant, serialized with Newtonsoft.Json: its template id, growth
 * timer, harvests left and waterings still needed.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Agriculture.Park
{
	public class VOPlant : VOParkObject
	{
		public MongoId plant_id{ get; set; }

		public override string TemplateId
		{
			get
			{
				return plant_id;
			}
		}

		[JsonProperty("completion_time")]
		public EpochTime CompletionTime { get; set; }

		[JsonProperty("remaining_harvests")]
		public int RemainingHarvests{ get; set; }

		/// <summary>
		/// Starts at the template value and is lowered by one for each watering.
		/// </summary>
		[JsonProperty("required_water")]
		public int RequiredWater{ get; set; }
	}
}
