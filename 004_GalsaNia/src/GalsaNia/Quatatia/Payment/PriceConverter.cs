/*
 * JSON converter for VOPrice: Create returns null for an empty JSON object and a new VOPrice for
 * any other object.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json.Linq;
using System;

namespace GalsaNia.Quatatia.Payment
{
    public class PriceConverter : JsonCreationConverter<VOPrice>
    {

        protected override VOPrice Create(Type objectType, JObject jObject)
        {
            if(jObject.Count > 0)
            {
                return new VOPrice();
            }
            return null;
        }
        /// <summary>
        /// Returns true only when the object's "value" property is itself an object that contains
        /// fieldName; a missing or non-object "value" gives false.
        /// </summary>
        private bool FieldExists(string fieldName, JObject jObject)
        {
            var value = jObject["value"];
            if(!(value is JObject))
            {
                return false;
            }

            return value[fieldName] != null;
        }
    }
}
