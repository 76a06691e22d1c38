/*
 * Fills the material supplier's context menu with the name and image of the construction plan
 * product that matches the supplier's template id.
 */
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Park.MaterialSupplier
{
    public class MaterialSupplierContextMenu : ContextMenuBase
    {
        public Text Name;
        public Image Icon;

        protected MaterialSupplierDataProvider _dataProvider;

        public override void Init()
        {
            base.Init();

            // _entity comes from the base class, so base.Init runs before this lookup.
            _dataProvider = _entity.GetModule<MaterialSupplierDataProvider>();
            var constructionManager = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<IConstructionManager>();

            // The plan is looked up by the supplier's template id. Its product template supplies
            // both the translated name and the sprite.
            var plan = constructionManager.GetPlanForObject(_dataProvider.Template.Id);

            Name.text = plan.ProductTemplate.Translation;
            Icon.sprite = ProductUtils.GetProductImageSprite(plan.ProductTemplate);
        }
    }
}
