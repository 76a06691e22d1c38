/*
 * Produces two localization keys per product template, its info text and its name, built from the
 * template id value.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Validation.Validators.Loca
{
    public class ProductLocaMiner : AbstractLocaMiner<IProductManager>
    {
        public override void MineLocas(List<string> localist)
        {
            var templates = _service.Service.GetTemplates();
            foreach(IProductTemplate template in templates)
            {
                // For example, an id value of 12 yields "product_12_info_text" and
                // "product_12_product_name". Keys are appended to the caller's list, which may
                // already hold other miners' keys.
                localist.Add(string.Format("product_{0}_info_text", template.Id.Value));
                localist.Add(string.Format("product_{0}_product_name", template.Id.Value));
            }
        }
    }
}
