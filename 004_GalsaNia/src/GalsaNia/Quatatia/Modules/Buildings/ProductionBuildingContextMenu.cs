/*
 * A context menu for a production building that shows the name and icon of the product its
 * construction plan yields, looked up by the building's template id.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Park;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Buildings {
	public class ProductionBuildingContextMenu : ContextMenuBase
	{
        //================================================================================
        // Public Fields
        //================================================================================

		public Text Name;

		public Image Icon;

		//================================================================================
		// Private Fields
		//================================================================================
		protected BuildingDataProvider _dataProvider;

		//================================================================================
		// Public
		//================================================================================

		public override void Init()
		{
			base.Init();
			_dataProvider = _entity.GetModule<BuildingDataProvider>();
			var constructionManager = ServiceLocator.Instance.GetService<IConstructionManager>();
			// The plan is used without a null check, so every building template opened here needs
			// a construction plan. Both Name and Icon are taken from its product template, not
			// from the building template.
			var ConstructionPlan =constructionManager.GetPlanForObject(_dataProvider.Template.Id);
			Name.text = ConstructionPlan.ProductTemplate.Translation;
			Icon.sprite = ProductUtils.GetProductImageSprite(ConstructionPlan.ProductTemplate);
		}
	}
}
