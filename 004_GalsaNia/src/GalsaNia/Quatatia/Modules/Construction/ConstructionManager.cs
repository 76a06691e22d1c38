/*
 * Turns product templates in the construction category into construction plans and builds park
 * entities from those plans. The constructor registers this object as a product info handler with
 * the product manager. For a construction template, GetExtensionData(template, data) reads its
 * "construction_info" block into a VOConstructionPlan. Other code later gets that plan back
 * through template.GetExtensionData<IConstructionPlan>(), and GetPlanForObject searches all
 * templates for it. InitializeSelf must run before ConstructFromInventory, because only
 * InitializeSelf fetches the factory manager. The user-product hooks return null or do nothing.
 */
using System;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.WebServices;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Construction
{
    public class ConstructionManager : InitializableService, IConstructionManager, IProductTemplateExtender
    {
        private IFactoryManager _factoryManager;
        private IProductManager _productManager;

        public ConstructionManager(IMessageBus bus, IMessageBus messageBus, IProductManager productManager) : base(bus)
        {
            _productManager = productManager;
            // Done in the constructor, so the handler is in place before InitializeSelf runs.
            _productManager.RegisterProductInfoHandler(this);
        }

        /// <summary>
        /// Fixed priority of 7; the InitializableService base decides what this number orders.
        /// </summary>
        public override int PriorityNum
        {
            get { return 7; }
        }

        protected override void DeInitializeSelf()
        {
        }

        protected override void InitializeSelf()
        {
            // _factoryManager stays null until this runs, so ConstructFromInventory called earlier
            // would throw a NullReferenceException.
            _factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();
            IsInitializedSelf = true;
        }

        /// <summary>
        /// Creates an entity from the plan and moves it onto the cell. Its ParkObjectDataProvider
        /// module, which the entity must carry, then creates the park object data from the
        /// inventory slot.
        /// </summary>
        public void ConstructFromInventory(IInventorySlot inventorySlot, IConstructionPlan plan, Cell cell)
        {
            var entity = _factoryManager.CreateNewEntityFromPlan(plan, null, true);
            entity.Spatial.MoveTo(cell);
            entity.GetModule<ParkObjectDataProvider>().CreateFromInventory(inventorySlot);
        }

        /// <summary>
        /// Linear search over all templates that returns the first plan whose ObjectId equals
        /// objectId by ordinal string comparison. It returns null when nothing matches or no
        /// template carries a plan.
        /// </summary>
        public IConstructionPlan GetPlanForObject(string objectId)
        {
            var templates = _productManager.GetTemplates();
            IConstructionPlan plan = null;
            foreach (var template in templates)
            {
                plan = template.GetExtensionData<IConstructionPlan>();
                if (plan != null && plan.ObjectId == objectId)
                {
                    return plan;
                }
            }
            return null;
        }

        public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
        {
            if (template.Categories.Contains(ProductCategory.construction))
            {
                // The JSON must hold "construction_info" for construction templates; a missing key
                // yields null here and the Value calls below would throw.
                var construction = data["construction_info"];
                // Enum.Parse ignores case here, and a name matching no ConstructionCategory member
                // throws ArgumentException. ProductTemplate is left unset on the plan.
                VOConstructionPlan plano = new VOConstructionPlan
                {
                    ObjectId = construction.Value<string>("object_id"),
                    Category = (ConstructionCategory)Enum.Parse(typeof(ConstructionCategory), construction.Value<string>("construction_type"), true)
                };
                return plano;
            }
            // Templates outside the construction category get no extension.
            return null;
        }

        public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
        {
            return null;
        }

        public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token)
        {
            return null;
        }

        public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
        {
        }
    }
}
