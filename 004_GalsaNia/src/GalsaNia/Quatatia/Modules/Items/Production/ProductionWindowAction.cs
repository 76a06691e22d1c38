/*
 * Window action handing the production window a building's data and, optionally, a product
 * conversion to preselect. Both are fixed in the constructor.
 */
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Items.Production {
	public class ProductionWindowAction : BaseWindowAction {
		public ProductionWindowAction(BuildingDataProvider buildingData, IProductConversion selectedProductConversion = null) {
			BuildingData = buildingData;
			SelectedProductConversion = selectedProductConversion;
		}

		public BuildingDataProvider BuildingData { get; private set; }
		public IProductConversion SelectedProductConversion { get; private set; }
	}
}
