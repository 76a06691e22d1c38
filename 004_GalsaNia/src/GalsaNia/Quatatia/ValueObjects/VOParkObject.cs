/*
 * Base record for any object placed in a park: its Mongo id, grid cell x/y/z, scale, rotation,
 * flipped flag and the patterns applied to it.
 */
using Newtonsoft.Json;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Buildings;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Items.Patterns;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.ValueObjects
{
	public class VOParkObject: IVOParkObject
	{

		public VOParkObject()
		{
			
		}
		[JsonProperty("_id")]
		public MongoId Id { get;set;}
		public int cell_x {get; set;}
		public int cell_y {get; set;}
		public int cell_z {get; set;}
		[JsonProperty("scale")]
		public float Scale { get; set;}
		[JsonProperty("rotation")]
		public float Rotation {get; set;}
		public bool flipped {get; set;}

        /// <summary>
        /// Derived types can override this. Any type that does not reports the fixed string "0".
        /// </summary>
        public virtual string TemplateId
        {
            get { return ("0"); }
        }

		[JsonProperty("patterns")]
		public List<VOPattern> Patterns {get; set;}
		
	}
}
