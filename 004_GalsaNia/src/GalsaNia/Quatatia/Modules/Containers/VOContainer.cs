/*
 * Stored state of one container in the park: the template it uses, whether it is open, and its
 * bonus items. TemplateId is container_id converted to a string through MongoId's explicit
 * conversion.
 */
using System.Collections.Generic;

using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Containers
{
    public class VOContainer : VOParkObject
    {
        public VOContainer()
        {
        }

        public MongoId container_id { get; set; }
        public bool open { get; set; }
        [JsonProperty("bonus_items")]
        public List<VOBonusProduct> BonusItems { get; set; }

        public override string TemplateId
        {
            get { return (string)container_id; }
        }
    }
}
