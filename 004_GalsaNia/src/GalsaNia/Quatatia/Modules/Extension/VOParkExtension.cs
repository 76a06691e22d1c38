/*
 * Serializable data object for one park extension, whose properties map to JSON keys for price,
 * level, range, the list of previous extensions, a cell position (x, y, z) and whether it starts
 * unlocked.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Extension {

	[System.Serializable]
	public class VOParkExtension : IParkExtension {

		/// <summary>
		/// id and _id both read and write the same backing field __id, and JsonIgnore keeps id out
		/// of JSON, so the value is serialized only once, under the name _id.
		/// </summary>
		[JsonIgnore]
		public MongoId id { get { return __id; } set { __id = value; } }
		public MongoId _id { get { return __id; } set { __id = value; } }
		private MongoId __id;

		[JsonProperty("price")]
		public IBasePrice Price { get; set; }

		[JsonProperty("level")]
		public int Level { get; set; }

		[JsonProperty("range")]
		public int Range { get; set; }

		[JsonProperty("prev_extensions")]
		public List<string> PrevExtensions { get; set; }

		[JsonProperty("cell_x")]
		public int CellX { get; set; }

		[JsonProperty("cell_y")]
		public int CellY { get; set; }

		[JsonProperty("cell_z")]
		public int CellZ { get; set; }

		[JsonProperty("initially_unlocked")]
		public bool InitiallyUnlocked {get;set;}
	}

}
