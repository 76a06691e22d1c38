using System;
using System.ComponentModel;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation
{
    /// <summary>
    /// Template from which a concrete condition is generated; the attribute names the produced
    /// condition class.
    /// </summary>
    [JsonConverter(typeof(VOGeneratableConditionConverter))]
	public abstract class VOGeneratableCondition
	{
		private string _generateType;

		public VOGeneratableCondition ()
		{
			Type conditionClass = GetType();

			// Every subclass must carry ConditionGeneratorAttribute, otherwise construction throws
			// at once.
			if(Attribute.IsDefined(conditionClass, typeof(ConditionGeneratorAttribute) ) == false){
				throw new Exception("ConditionGeneratorAttribute is missing on class "+conditionClass.Name);
			}
		}
		
		/// <summary>
		/// Doesnt need to be set!
		/// Derived from the class name
		/// </summary>
		/// <value>The identifier.</value>
		[JsonProperty("_id")]
        [Browsable(false)]
		public string Id{
			// The id is always the class name and incoming values are ignored; the converter uses
			// it to pick the class on load.
			get{ return GetType().Name; }
			set{}
		}

		/// <summary>
		///  Important for conditions that have a progress which should stay even after this condition (and therefore this task) is ended. E.g. deliver 5 products to the king. Do 5 deliveries after this task is generated. Those deliveries will count towards the task even after it is completed.
		/// </summary>
		/// <value><c>true</c> if calc start count; otherwise, <c>false</c>.</value>
		[JsonProperty("calc_start_count")]
		public virtual bool CalcStartCount{ get;set; }

		/// <summary>
		/// The level factor.
		/// </summary>
		[Description("This factor is multiplied with the user level, rounded to the next lowest number and added to min/max values of the task")]
		[DefaultValue(100)]
		[JsonProperty("level_factor")]
		public float LevelFactor{ get;set;}
		
		
		/// <summary>
		/// The chance.
		/// </summary>
		[Description("You can define a chance (1-100) for generating this condition. There must be at least 1 condition with 100% on any task.")]
		[JsonProperty("chance")]
		[DefaultValue(100)]
		public int Chance{ get;set;}

		[Browsable(false)]
		[JsonProperty("type")]
		public string GenerateType{
			get{
				// Resolved lazily from the attribute and cached. Incoming JSON values are
				// discarded, so this always reports the generated condition's class name.
				if (string.IsNullOrEmpty (_generateType)) {
					var attributes = GetType().GetCustomAttributes (true);
					for (int i = 0; i < attributes.Length; i++) {
						ConditionGeneratorAttribute generatorAttribute = attributes [i] as ConditionGeneratorAttribute;
						if (generatorAttribute != null) {
							_generateType = generatorAttribute.ConditionGeneratorClass.Name;
							break;
						}
					}
				}
				return _generateType;
			}
			set{}
		}
	}

	/// <summary>
	/// Creates the concrete template type from "_id", which must be a class name in the conditions
	/// namespace.
	/// </summary>
	class VOGeneratableConditionConverter : JsonCreationConverter<VOGeneratableCondition> {
		protected override VOGeneratableCondition Create (Type objectType, JObject jObject)
		{
			// An unknown or missing "_id" fails here instead of producing a default object.
			Type type = Type.GetType ("GalsaNia.Quatatia.Modules.Triggers.Conditions." + jObject ["_id"].ToString ());
			if (type == null)
				throw new NotImplementedException ("GalsaNia.Quatatia.Modules.Triggers.Conditions." + jObject ["_id"].ToString () + " is not implemented");
			
			VOGeneratableCondition condition = (VOGeneratableCondition)Activator.CreateInstance (type);
			
			return condition;
		}
	}
}
