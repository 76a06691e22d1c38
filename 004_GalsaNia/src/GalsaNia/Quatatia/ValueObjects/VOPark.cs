/*
 * Holds a park's state as read from the server and turns its JSON into that state. VOPark keeps
 * one list per kind of park object plus counters, extensions and loot tables.
 * GetAllObjectsPackageWise hands those lists out as separate groups of VOParkObject in a fixed
 * order. VOParkConverter builds a VOPark by walking the JSON tokens by hand. It remembers the last
 * property name it saw and, when the next structural token arrives, hands the reader to a list
 * parser chosen by that name. It fills only the two sim fields and the lists it knows; every other
 * JSON property is skipped.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Barricades;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Enclosures;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.Grounds;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Portals;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Helper;
using System.Collections.Generic;
using System.Linq;
using System;

namespace GalsaNia.Quatatia.ValueObjects
{
	/// <summary>
	/// No list property has an initializer and the constructor is empty, so each list stays null
	/// until deserialization fills it.
	/// </summary>
	public class VOPark: IPark
	{
		public VOPark()
		{

		}

		[JsonProperty("_id")]
		public MongoId Id {get; set;}

		[JsonProperty("type")]
		public ParkType ParkType {get; set;}

		[JsonProperty("is_new")]
		public bool IsNew { get; set; }

		public DateTime last_sim_update {get; set;}
		public int last_sim_tick {get; set;}


		public MapTheme Theme { get; set; }

		public int Seed { get; set; }

		public List<VOAnimal> Animals { get; set; }
		public List<VOBuilding> Buildings { get; set; }
		public List<VODecoration> Decoration { get; set; }
		public List<VOEnclosure> Enclosures { get; set; }
		[JsonProperty("material_suppliers")]
		public List<GalsaNia.Quatatia.Park.MaterialSupplier.VOMaterialSupplier> MaterialSuppliers { get; set; }
		public List<VOPlant> Plants { get; set; }
		public List<VOVillager> Villagers { get; set; }
		public List<VOEnemy> Encounters { get; set; }
		public List<VOContainer> Containers { get; set;}
		public List<VOGround> Grounds { get; set; }
		[JsonProperty("fishing_spots")]
		public List<VOFishingSpot> FishingSpots { get; set; }
		[JsonProperty("barricades")]
		public List<VOBarricade> Barricades { get; set; }
		public List<VOPuzzle> Puzzles { get; set; }
		public List<VOPortal> Portals { get; set;}

		[JsonProperty("max_tiles")]
		public int MaxTiles { get; set; }
		[JsonProperty("unlocked_extensions")]
		public List<string> UnlockedExtensions { get; set; }
		[JsonProperty("products_in_park")]
		public List<DroppedProduct> ProductsInPark { get; set; }
		[JsonProperty("loot_tables")]
		public List<VOLootTable> LootTables { get; set; }
		public GalsaNia.Quatatia.Modules.Player.VOPlayer Player { get; set; }

		[JsonProperty("puzzle_to_generate")]
		public List<MongoId> PuzzleToGenerate { get; set; }

		[JsonProperty("current_dwarf_inhabitants")]
		public int CurrentDwarfInhabitants { get; set; }

		[JsonProperty("max_dwarf_inhabitants")]
		public int MaxDwarfInhabitants { get; set; }

		[JsonProperty("harvested_static_suppliers")]
		public List<MongoId> HarvestedStaticSuppliers { get; set; }

		/// <summary>
		/// The outer iterator and each inner sequence are lazy. The Removed and Defeated filters
		/// therefore apply to the state at the time of enumeration, not the time of the call.
		/// Thirteen groups are yielded and Puzzles is not among them. Each of the thirteen lists
		/// must be non-null by the time its group is reached, or Cast throws.
		/// </summary>
		public IEnumerable<IEnumerable<VOParkObject>> GetAllObjectsPackageWise()
		{
			yield return MaterialSuppliers.Cast<VOParkObject>() ;
			yield return Buildings.Cast<VOParkObject>() ;
			yield return Containers.Cast<VOParkObject>() ;
			yield return Villagers.Where(e => !e.Removed).Cast<VOParkObject>();
			yield return Decoration.Cast<VOParkObject>();
			yield return Animals.Cast<VOParkObject>();
			yield return Enclosures.Cast<VOParkObject>();
			yield return Grounds.Cast<VOParkObject>();
			yield return Plants.Cast<VOParkObject>();
			yield return Encounters.Where(e => !e.Defeated).Cast<VOParkObject>();
			yield return FishingSpots.Cast<VOParkObject>();
			yield return Portals.Cast<VOParkObject>();
			yield return Barricades.Cast<VOParkObject>();
		}
	}

	/// <summary>
	/// VOParkConverter does not go through the serializer's normal mapping, so JsonProperty
	/// attributes on VOPark have no effect here. Only the keys tested in ReadJson are read.
	/// </summary>
	class VOParkConverter : JsonCreationConverter<VOPark>
	{
		protected override VOPark Create(Type objectType, JObject jObject)
		{
			return new VOPark();
		}

		/// <summary>
		/// objectType, existingValue and serializer are never used. The converter always starts
		/// from a fresh VOPark.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
										JsonSerializer serializer)
		{
			var parkObject = new VOPark();
			var propName = String.Empty;
			// The starting depth is compared with later EndObject tokens to find the park object's
			// own closing brace.
			var startDepth = reader.Depth;

			while (reader.Read())
			{
				// Json.NET sets Value for property names and primitive tokens, and leaves it null
				// for start and end tokens and JSON nulls. Because of that, the else branch is
				// where arrays get picked up.
				if (reader.Value != null)
				{
					var valueObject = reader.Value;
					if (reader.TokenType == JsonToken.PropertyName)
					{
						propName = valueObject.ToString();
					}

					if (reader.TokenType == JsonToken.Integer)
					{
						if (propName == "last_sim_update")
						{
							// Json.NET boxes ordinary integer tokens as long, which is why this
							// unboxing cast works. The number is then passed to
							// DateUtils.FromUnixTime.
							var value = (long)reader.Value;
							parkObject.last_sim_update = DateUtils.FromUnixTime(value);
						}
						else if (propName == "last_sim_tick")
						{
							parkObject.last_sim_tick = CastToInt(valueObject);
						}
					}
				}
				else // object has no value, may be an array
				{
					// Some JSON keys differ from the property names: "enemies" fills Encounters
					// and "fields" fills Plants. "material_suppliers" is the only list that goes
					// through a dedicated converter instead of RemoteServices.Converter.
					if (propName == "material_suppliers")
					{
						parkObject.MaterialSuppliers = ParseObjectList<GalsaNia.Quatatia.Park.MaterialSupplier.VOMaterialSupplier>(reader, new GalsaNia.Quatatia.Park.MaterialSupplier.MaterialSupplierConverter());
					}
					else if (propName == "animals")
					{
						parkObject.Animals = ParseObjectList<VOAnimal>(reader);
					}
					else if (propName == "villagers")
					{
						parkObject.Villagers = ParseObjectList<VOVillager>(reader);
					}
					else if (propName == "enemies")
					{
						parkObject.Encounters = ParseObjectList<VOEnemy>(reader);
					}
					else if (propName == "fishing_spots")
					{
						parkObject.FishingSpots = ParseObjectList<VOFishingSpot>(reader);
					}
					else if (propName == "barricades")
					{
						parkObject.Barricades = ParseObjectList<VOBarricade>(reader);
					}
					else if (propName == "buildings")
					{
						parkObject.Buildings = ParseObjectList<VOBuilding>(reader);
					}
					else if (propName == "enclosures")
					{
						parkObject.Enclosures = ParseObjectList<VOEnclosure>(reader);
					}
					else if (propName == "decoration")
					{
						parkObject.Decoration = ParseObjectList<VODecoration>(reader);
					}
					else if (propName == "fields")
					{
						parkObject.Plants = ParseObjectList<VOPlant>(reader);
					}
					else if (propName == "containers")
					{
						parkObject.Containers = ParseObjectList<VOContainer>(reader);
					}
					else if (propName == "grounds")
					{
						parkObject.Grounds = ParseObjectList<VOGround>(reader);
					}
					else if (propName == "portals")
					{
						parkObject.Portals = ParseObjectList<VOPortal>(reader);
					}
					else if (propName == "unlocked_extensions")
					{
						parkObject.UnlockedExtensions = ParseStringList(reader);
					}

					//If JSON structure changes, program will loop here, so we have to bail out when we are finished
					if (reader.TokenType == JsonToken.EndObject && reader.Depth == startDepth)
					{
						break;
					}
					// The name is cleared after every structural token. Without this, a later
					// start or end token would be matched against a stale property name and
					// trigger a second list parse.
					propName = string.Empty;
				}
			}

			return parkObject;
		}
		
		/// <summary>
		/// The value goes through its string form. An integer above int.MaxValue, such as
		/// 3000000000, makes int.Parse throw OverflowException.
		/// </summary>
		private int CastToInt(object value)
		{
			return int.Parse(value.ToString());
		}

		/// <summary>
		/// Collects every String token the reader passes, at any nesting, and stops once the
		/// reader's depth drops below the depth it had on entry.
		/// </summary>
		private List<string> ParseStringList(JsonReader reader)
		{
			var stringList = new List<string>();

			var currentDepth = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == JsonToken.String)
				{
					stringList.Add(reader.Value.ToString());
				}

				if (reader.Depth < currentDepth)
					break;
			}
			return stringList;
		}

		/// <summary>
		/// JObject.Load consumes each object up to its closing token. The object is then written
		/// back out as compact JSON and deserialized again through RemoteServices.Converter, so T's
		/// own JSON attributes decide its field mapping.
		/// </summary>
		private List<T> ParseObjectList<T>(JsonReader reader)
		{
			var objList = new List<T>();

			var currentDepth = reader.Depth;
			while (reader.Read())
			{
                if (reader.TokenType == JsonToken.StartObject)
				{
					JObject jsonObject = JObject.Load(reader);
					T result = RemoteServices.Converter.DeserializeObject<T>(jsonObject.ToString(Formatting.None));
					objList.Add(result);
				}
				if (reader.Depth < currentDepth)
					break;
			}
			return objList;
		}

		/// <summary>
		/// The reader is handed straight to the converter while it sits on StartObject. The
		/// converter must advance the reader past that object itself, because this loop only reads
		/// onward from wherever the converter leaves it.
		/// </summary>
		private List<T> ParseObjectList<T>(JsonReader reader, JsonCreationConverter<T> converter)
		{
			var objList = new List<T>();

			var currentDepth = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == JsonToken.StartObject)
				{
					objList.Add((T)converter.ReadJson(reader, null, null, null));
				}
				if (reader.Depth < currentDepth)
					break;
			}
			return objList;
		}
		
		private Dictionary<TKey, TValue> ParseDictionary<TKey, TValue>(JsonReader reader)
		{
			var dictionary = new Dictionary<TKey, TValue>();

			var currentDepth = reader.Depth;
			while (reader.Read())
			{
				if (reader.Depth < currentDepth)
					break;
			}
			return dictionary;
		}


	}
}
