/*
 * Represents a product stack a user holds. VOUserProductConverter fills the product id and count
 * from JSON and keeps every other property raw in ExtensionInfoToken. Extension data added later
 * gets a back reference to this product before the base provider stores it.
 */
using Newtonsoft.Json;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json.Linq;
using GalsaNia.Core.Util;
using System;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    [JsonConverter(typeof(VOUserProductConverter))]
    public class VOUserProduct : AbstractExtensionDataProvider<IUserProductExtension>, IUserProduct
    {
        [JsonIgnore]
        public JObject ExtensionInfoToken = new JObject();

        public override void AddExtensionData(IUserProductExtension data)
        {
            if (data == null)
                return;
            data.UserProduct = this;
            base.AddExtensionData(data);
        }

        [JsonProperty("product_id")]
        public string ProductId { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// The converter never sets this, so it stays null until something assigns it.
        /// </summary>
        public IProductTemplate ProductTemplate { get; set; }
    }

    class VOUserProductConverter : JsonCreationConverter<VOUserProduct>
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null gives a null product instead of reaching JObject.Load.
            if (reader.TokenType == JsonToken.Null)
                return null;
            var jObject = JObject.Load(reader);
            var product = Create(objectType, jObject);
            return product;
        }

        protected override VOUserProduct Create(Type objectType, JObject jObject)
        {
            var product = new VOUserProduct();
            foreach (var jProp in jObject.Properties())
            {
                // Only "product_id" and "count" are mapped; count text goes through int.Parse, so
                // a value such as 2.5 throws FormatException.
                if (jProp.Name == "product_id")
                    product.ProductId = jProp.Value.ToString();
                else if (jProp.Name == "count")
                    product.Count = int.Parse(jProp.Value.ToString());
                else
                    product.ExtensionInfoToken.Add(jProp);
            }
            return product;
        }

    }
}
