/*
 * Static data for an animal type, loaded from JSON. It holds the product the animal yields, needed
 * space, taming duration and XP, sound, production settings and a localized display name.
 */
using GalsaNia.Quatatia.Modules.Animals.Production;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Animals.Park
{
	[System.Serializable]
	public class VOAnimalTemplate : VOParkObjectTemplate
	{
		[JsonProperty( "product_id" )]
		public string ProductId { get; set; }

		[JsonProperty( "needed_space" )]
		public int NeededSpace { get; set; }

		[JsonProperty( "tame_duration_ms" )]
		public int TameDurationMs { get; set; }

		[JsonProperty( "tame_xp" )]
		public int TameXp { get; set; }

		[JsonProperty("sound")]
		public string Sound { get; set; }

		public VOAnimalProduction Production { get; set; }

		private string _translation;
		public string Translation
		{
			get
			{
				// The name is looked up once and then cached. For Id "cow" the key is
				// "animal_cow_name". A null lookup result is retried on the next read.
				if( null == _translation )
					_translation = Loca.Get( "animal_" + (string) Id + "_name" );
				return _translation;
			}
		}
	}
}
