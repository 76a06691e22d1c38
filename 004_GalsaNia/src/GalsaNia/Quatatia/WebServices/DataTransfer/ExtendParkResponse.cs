using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	/// <summary>
	/// Response to a park extension. It carries only the buildings, material suppliers and animals
	/// on the new area.
	/// </summary>
	public class ExtendParkResponse
	{
		public ExtendParkResponse()
		{

		}
		
		[JsonProperty("cell_width")]
		public int CellWidth { get; set; }
		
		[JsonProperty("cell_height")]
		public int CellHeight { get; set; }
		
		[JsonProperty("extension_id")]
		public string ExtensionId { get; set; }

		public List<VOAnimal> animals { get; set; }

		public List<VOBuilding> buildings { get; set; }

		[JsonProperty("material_suppliers")]
		public List<VOMaterialSupplier> MaterialSuppliers { get; set; }


		/// <summary>
		/// return all objects from this response package wise.
		/// 
		/// WARNING: DECORATION, and other VOPark used objects are NOT returned by this method!!!
		/// </summary>
		/// <returns>All objects [package wise]</returns>
		public IEnumerable<IEnumerable<VOParkObject>> GetAllObjectsPackageWise()
		{
			// Throws if buildings or MaterialSuppliers is null. Only animals are null-guarded.
			yield return buildings.Cast<VOParkObject>().Concat(MaterialSuppliers.Cast<VOParkObject>()).Concat((animals ?? Enumerable.Empty<VOAnimal>()).Cast<VOParkObject>());
		}

	}
}
