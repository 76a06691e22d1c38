/*
 * Context menu for a placed decoration that shows the name and image of the product from the
 * template's construction plan. Init reads the entity's DecorationDataProvider after the base
 * initialization, then looks up the plan by template id.
 */
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Park;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Minimap.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Decoration.Scripts
{

	public class DecorationContextMenu : ContextMenuBase
	{
		public Text Name;
		public Image Icon;
		
		protected DecorationDataProvider _dataProvider;

		public override void Init ()
		{
			base.Init ();

			_dataProvider = _entity.GetModule<DecorationDataProvider>();
			
			var constructionManager = ServiceLocator.Instance.GetService<IConstructionManager>();
			var item = constructionManager.GetPlanForObject(_dataProvider.Template.Id);
			Name.text = item.ProductTemplate.Translation;
			Icon.sprite = ProductUtils.GetProductImageSprite(item.ProductTemplate);
		}	
	}
}
