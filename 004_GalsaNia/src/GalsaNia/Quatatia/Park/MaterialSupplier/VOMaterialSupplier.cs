/*
 * Value object for a material supplier placed in the park, plus a hand-written JSON reader for it.
 * VOMaterialSupplier maps its properties to snake_case JSON names and exposes MaterialSupplierId
 * as TemplateId, tying the placed object to its template. MaterialSupplierConverter.ReadJson walks
 * the token stream itself, remembering the last property name and assigning each value by that
 * name and its token type.
 */
namespace GalsaNia.Quatatia.Park.MaterialSupplier{

	using System;
	using System.Collections.Generic;
	using GalsaNia.Quatatia.Helper;
	using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
	using GalsaNia.Quatatia.Modules.Items.Products;
	using GalsaNia.Quatatia.Payment;
	using GalsaNia.Quatatia.ValueObjects;
	using GalsaNia.WonderlandEditor;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using GalsaNia.Quatatia.Modules.Mongo;

	// Placed in Park
	public class VOMaterialSupplier : VOParkObject {

		public VOMaterialSupplier() {}

		[JsonProperty("material_supplier_id")]
		public string MaterialSupplierId { get; set; }

		[JsonProperty("quarries_left")]
		public int QuarriesLeft { get; set; }

		[JsonProperty("completion_time")]
		public EpochTime CompletionTime { get; set; }

		[JsonProperty("price")]
		public IBasePrice Price { get; set; }

		[JsonProperty("bonus_items")]
		public List<VOBonusProduct> BonusItems { get; set; }

		[JsonProperty("user_placed")]
		public bool UserPlaced { get; set; }

		[JsonProperty("remember_state")]
		public bool RememberState { get; set; }

		[JsonProperty("static_supplier_id")]
		public MongoId StaticSupplierId { get; set; }

		public override string TemplateId
		{
			get { return MaterialSupplierId; }
		}
	}

	public class MaterialSupplierConverter: JsonCreationConverter<VOMaterialSupplier>
	{
		protected override VOMaterialSupplier Create(Type objectType, JObject jObject)
		{
			return new VOMaterialSupplier();
		}
		
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) 
		{
			// Only material_supplier_id, cell_x, cell_y, quarries_left, scale, rotation and
			// flipped are assigned; every other property, price and bonus items included, is read
			// past and keeps its default.
			VOMaterialSupplier vo = new VOMaterialSupplier();
			
			string lastPropertyName = string.Empty;
			object itemValue;
			
			// ReadJson starts on the object's StartObject at depth d, and its properties sit at
			// d+1. Only an EndObject shallower than d+1, this object's own closing token, stops
			// the loop; closings of nested objects sit deeper and are passed over.
			int depth = reader.Depth + 1;
			
			while (reader.Read()) 
			{
				if (reader.Value != null)
				{
					itemValue = reader.Value;
					
					if (reader.TokenType == JsonToken.PropertyName)
					{
						lastPropertyName = itemValue.ToString();
					}

					// A number is routed by its token type, so "rotation": 0 arrives as Integer
					// and is read in the Integer branch.
					if (reader.TokenType == JsonToken.Integer) {
						if (lastPropertyName == "cell_x") {
							vo.cell_x = CastToInt(itemValue);
						} else if (lastPropertyName == "cell_y") {
							vo.cell_y = CastToInt(itemValue);
						} else if (lastPropertyName == "quarries_left") {
							vo.QuarriesLeft = CastToInt(itemValue);
						} else if (lastPropertyName == "scale") {
							vo.Scale = CastToFloat(itemValue);
						} else if (lastPropertyName == "rotation") {
							vo.Rotation = CastToFloat(itemValue);
						}
					} else if (reader.TokenType == JsonToken.Float) {
						if (lastPropertyName == "scale") {
							vo.Scale = CastToFloat(itemValue);
						} else if (lastPropertyName == "rotation") {
							vo.Rotation = CastToFloat(itemValue);
						}
					} else if (reader.TokenType == JsonToken.String) {
						if (lastPropertyName == "material_supplier_id") {
							vo.MaterialSupplierId = itemValue.ToString();
						}
					} else if (reader.TokenType == JsonToken.Boolean) {
						if (lastPropertyName == "flipped") {
							vo.flipped = bool.Parse (itemValue.ToString ());
						}
					}
				}

				if (reader.Depth < depth && reader.TokenType == JsonToken.EndObject) break;
			}
			
			return vo;
		}
		
		/// <summary>
		/// Token values are parsed back from their text; an integer outside the int range throws
		/// OverflowException.
		/// </summary>
		private int CastToInt(object value)
		{
			return int.Parse(value.ToString());
		}
		
		private float CastToFloat(object value)
		{
			return float.Parse(value.ToString());
		}
	}

}
