/*
 * Conversion rule attached to a product template: RequiredAmount units of it convert into
 * ResultAmount units of the product whose id is Result. The values are read from the template's
 * convertible_info data.
 */
using GalsaNia.Quatatia.Modules.Extension;
using Newtonsoft.Json.Linq;
using UnityEngine;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json;
using GalsaNia.WonderlandEditor;

namespace GalsaNia.Quatatia.Modules.Items.Products.Convertibles
{
    [System.Serializable]
    public class ConvertibleProductExtension : IProductTemplateExtension, IExtensionData
    {
        public IProductTemplate ProductTemplate
        {
            get;
            set;
        }

        [JsonProperty("required_amount")]
        public int RequiredAmount { get; set; }

        public string Result { get; set; }

        [JsonProperty("result_amount")]
        public int ResultAmount { get; set; }
    }
}
