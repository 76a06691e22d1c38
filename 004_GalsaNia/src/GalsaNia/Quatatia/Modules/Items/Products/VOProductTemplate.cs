/*
 * Describes a product type read from JSON by its own converter, which maps the known keys onto
 * typed properties and keeps every other property unchanged in ExtensionInfoToken. Extension
 * objects attached through AddExtensionData get a back reference to this template before the base
 * provider stores them. The translated name and description are looked up from the id on first
 * read and then cached.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    [Serializable]
    [JsonConverter(typeof(VOProductTemplateConverter))]
    public class VOProductTemplate : AbstractExtensionDataProvider<IProductTemplateExtension>, IProductTemplate
    {
        public const string ICON_MATERIAL_MISSING = "icon_missing_materials";

        /// <summary>
        /// Only the converter fills this, with the JSON properties it has no property for;
        /// JsonIgnore keeps it from being written as a field of its own.
        /// </summary>
        [JsonIgnore]
        public JObject ExtensionInfoToken = new JObject();

        #region Properties

        public MongoId Id { get; set; }
        public List<ProductCategory> Categories { get; set; }
		public string Skin { get; set; }
        [JsonProperty("max_stack")]
        public int MaxStack { get; set; }
        [JsonProperty("may_discard")]
        public bool MayDiscard { get; set; }
        /// <summary>
        /// The converter reads "min_level" into MinLevel; it keeps its default when the JSON has
        /// no such property.
        /// </summary>
        [JsonProperty("min_level")]
        public int MinLevel { get; set; }

        #endregion

        /// <summary>
        /// Null is ignored; otherwise the extension's ProductTemplate is pointed at this template
        /// before storing.
        /// </summary>
        public override void AddExtensionData(IProductTemplateExtension data)
        {
            if (data == null)
                return;
            data.ProductTemplate = this;
            base.AddExtensionData(data);
        }

		/// <summary>
		/// Needs Categories to be set, but the converter creates the list only when the JSON has a
		/// "categories" key.
		/// </summary>
		public bool IsBag
		{
			get
			{
				return Categories.Contains(ProductCategory.subInventory);
			}
		}

        string _translation;
        public string Translation
        {
            get
            {
                // A null result is not cached, so the lookup repeats on the next read.
                if (_translation == null)
					_translation = ProductUtils.GetTranslation((string)Id);
                return _translation;
            }
        }

        string _descriptionTranslation;
        public string DescriptionTranslation
        {
            get
            {
                if (_descriptionTranslation == null)
                    _descriptionTranslation = ProductUtils.GetDescriptionTranslation((string)Id);
                return _descriptionTranslation;
            }
        }
    }

    class VOProductTemplateConverter : JsonCreationConverter<VOProductTemplate>
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null is not special-cased here, so the token must be an object.
            var jObject = JObject.Load(reader);
            var template = Create(objectType, jObject);
            return template;
        }

        protected override VOProductTemplate Create(Type objectType, JObject jObject)
        {
            var template = new VOProductTemplate();
            // Names are matched exactly and case-sensitively; max_stack, min_level and may_discard
            // are parsed from the token text, so a value like "ten" throws FormatException.
            foreach (var jProp in jObject.Properties())
            {
                if (jProp.Name == "_id")
				{
					template.Id = (MongoId)jProp.Value.ToString ();
				}
                    
                else if (jProp.Name == "categories")
                {
                    // A repeated "categories" key replaces the earlier list.
                    template.Categories = new List<ProductCategory>();
                    foreach (var subValue in jProp.Value.Values<string>())
                        template.Categories.Add(EnumConverter<ProductCategory>.Convert(subValue, true));
                }
                else if (jProp.Name == "skin")
					template.Skin = jProp.Value.ToString();
                else if (jProp.Name == "max_stack")
                    template.MaxStack = int.Parse(jProp.Value.ToString());
                else if (jProp.Name == "may_discard")
                    template.MayDiscard = bool.Parse(jProp.Value.ToString());
                else if (jProp.Name == "min_level")
                    template.MinLevel = int.Parse(jProp.Value.ToString());
                else
                    template.ExtensionInfoToken.Add(jProp);
            }
            return template;
        }
    }
}
