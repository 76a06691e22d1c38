/*
 * List entry for an upgrade template. Assigning Upgrade refreshes the view: null hides the game
 * object; otherwise it shows the icon and a plan counter. The counter comes from the first product
 * price whose template is in the plan category, compared with the amount of its source product
 * needed to convert into it. Select passes the template to ancestors as UpgradeSelected.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Convertibles;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Payment;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Upgrades.Scripts
{
    public class UpgradeViewModel : ViewModelBehavior
    {

        public Image Icon;
        public Text PlanInfo;

        private IProductManager _productManager;
        private VOUpgradeTemplate _upgrade;
        private IProductConverterManager _productConverter;

        public VOUpgradeTemplate Upgrade
        {
            get
            {
                return _upgrade;
            }

            set
            {
                _upgrade = value;
                Refresh();
            }
        }

        /// <summary>
        /// UpdatePlanInfo needs both services, so they must be registered before Upgrade is set to
        /// a template with product prices.
        /// </summary>
        protected override void registerServices()
        {
	        base.registerServices();
            _productManager = _serviceLocator.GetService<IProductManager>();
			_productConverter = _serviceLocator.GetService<IProductConverterManager>();
		}

        private void Refresh()
        {
            if (Upgrade == null)
            {
                gameObject.SetActiveWithCheck(false);
                return;
            }

            gameObject.SetActiveWithCheck(true);

            UpdatePlanInfo();

            Icon.sprite = IconUtils.GetIcon(Upgrade.Icon);
        }

        private void UpdatePlanInfo()
        {
            //find a planpayment and display 
            VOCompositePrice price = (VOCompositePrice)Upgrade.Price;
            ProductPrice plan = null;
            if (price != null)
            {
                foreach (var item in price.Prices)
                {
                    if (item.Type == PriceType.Product)
                    {
	                    // The first product price whose template is in the plan category is used,
	                    // and the search stops there.
	                    IProductTemplate template = _productManager.GetTemplate(((ProductPrice)item).ProductId);
	                    if (template.Categories.Contains(ProductCategory.plan))
                        {
                            plan = (ProductPrice)item;
                            break;
                        }
                    }
                }
            }

            if (plan != null)
            {
				var planSource = _productConverter.FindProductSource(plan.ProductId);
	            // When no source product converts into the plan, PlanInfo keeps its previous text.
	            if (planSource != null)
	            {
		            int planCount = _productManager.GetProductCount(plan.ProductId);
		            int planSourceCount = planSource.GetExtensionData<ConvertibleProductExtension>().RequiredAmount;

		            // With a plan already held, the counter shows as full; for example, 1 plan and
		            // 5 required gives "5/5". With none held it shows the source count instead, so
		            // 3 sources gives "3/5".
		            int showNumber = planCount > 0 ? planSourceCount : _productManager.GetProductCount(planSource.Id);
		            

		            PlanInfo.text = string.Format("{0}/{1}", showNumber, planSourceCount);
	            }

            }
            else
            {
                PlanInfo.text = string.Empty;
            }
        }

        public void Select()
        {
            // Unity's SendMessageUpwards calls UpgradeSelected with the template on this object
            // and each of its ancestors.
            SendMessageUpwards("UpgradeSelected", Upgrade);
        }
    }
}
