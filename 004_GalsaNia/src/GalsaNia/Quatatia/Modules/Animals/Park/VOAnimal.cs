/*
 * Saved state of one placed animal, read from JSON: template id, production completion time, tamed
 * flag and enclosure id. Feed and animation code treat a null CompletionTime as not producing.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Animals.Park
{
	public class VOAnimal : VOParkObject
	{
		public MongoId animal_id { get; set; }
		public override string TemplateId
		{
			get
			{
				return (string) animal_id;
			}
		}
		[JsonProperty("completion_time")]
		public EpochTime CompletionTime { get; set; }
		[JsonProperty("tamed")]
		public bool Tamed { get; set; }
		[JsonProperty("enclosure_instance_id")]
		public string EnclosureInstanceId { get; set; }
		
		/// <summary>
		/// Any non-null id counts, including an empty string.
		/// </summary>
		public bool InEnclosure
		{
			get
			{
				return EnclosureInstanceId != null;
			}
		}
	}
}
