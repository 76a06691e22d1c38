/*
 * Finds the first material supplier entity in the current instance whose template id equals
 * MaterialSupplierId and calls Harvest on its HarvestMaterialSupplierModule. If no supplier
 * matches, or the supplier has the premium module instead, nothing happens.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Park.MaterialSupplier.EntityModules;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using TypeConverterAttribute = System.ComponentModel.TypeConverterAttribute;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [System.Serializable]
    public class HarvestMaterialSupplierAction : VOAction
    {
        [TypeConverter(typeof(ExcelFieldConverter))]
        [JsonProperty("material_supplier_id")]
        [ExcelField("material_supplier", "identifier")]
        public string MaterialSupplierId { get; set; }

        public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            var instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();

            // FirstOrDefault yields null when no supplier template id matches, which the null
            // check below handles.
            var supplier = instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.MATERIAL_SUPPLIER).FirstOrDefault(each => each.GetModule<MaterialSupplierDataProvider>().Template.Id == MaterialSupplierId);

            if (supplier != null)
            {
                var harvestModule = supplier.GetModule<HarvestMaterialSupplierModule>();
                // Suppliers whose template has a Price get HarvestPremiumMaterialSupplierModule
                // from MaterialSupplierFactory instead, so the lookup is null for them.
                if (harvestModule != null)
                {
                    // This counts as one click, so the supplier is only actually harvested once
                    // its click countdown reaches zero.
                    harvestModule.Harvest(null);
                }
            }
        }
    }
}
