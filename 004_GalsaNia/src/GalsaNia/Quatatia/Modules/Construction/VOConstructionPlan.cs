/*
 * Construction plan attached to a product template: the object id that GetPlanForObject matches
 * and the construction category. The ConstructionManager parser leaves ProductTemplate unset.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Construction
{
    [JsonObject]
    [System.Serializable]
    public class VOConstructionPlan : IConstructionPlan, IProductTemplateExtension, IExtensionData
    {
        public string ObjectId { get; set; }
        public ConstructionCategory Category { get; set; }
        public IProductTemplate ProductTemplate { get; set; }
    }
}
