/*
 * Carries every object template list the client receives in one reply, one list per kind of park
 * object. It also includes followers and special offers. Each property takes the JSON value whose
 * key matches its name.
 */
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Portals;
using GalsaNia.Quatatia.Modules.Enclosures;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Grounds;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Barricades;
using GalsaNia.Quatatia.ValueObjects;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	[System.Serializable]
	[Newtonsoft.Json.JsonObject]
	public class GetGamePrototypesResponse
	{
		public GetGamePrototypesResponse()
		{

		}

		public List<VOAnimalTemplate> animals { get; set; }
		public List<VOBuildingTemplate> buildings { get; set; }
		public List<VOEnclosureTemplate> enclosures { get; set; }
		/// <summary>
		/// Unlike VOPark's "material_suppliers", this list is named in camel case.
		/// </summary>
		public List<VOMaterialSupplierTemplate> materialSuppliers { get; set; }
		public List<VOPlantTemplate> plants {get; set; }
		public List<VOVillagerTemplate> villagers {get; set; }
		public List<VOEnemyTemplate> enemies {get; set; }
		public List<VOContainerTemplate> containers {get;set;}
		public List<VOGroundTemplate> grounds {get;set;}
		public List<VOFishingSpotTemplate> fishingSpots {get;set;}
		public List<VOFollowerTemplate> followers { get; set; }
		public List<VOPortalTemplate> portals { get;set; }
		public List<VOSpecialOfferTemplate> specialOffers { get; set; }
		public List<VOBarricadeTemplate> barricades { get; set; }
		/// <summary>
		/// This list supplies the VODecorationTemplate entries that hold decoration type, ground
		/// types and value.
		/// </summary>
		public List<VODecorationTemplate> decorations { get; set; }

	}
}
