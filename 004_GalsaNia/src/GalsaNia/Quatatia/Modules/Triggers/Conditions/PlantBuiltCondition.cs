/*
 * Built-object condition fixed to the plant entity type, with the identifier picked from the
 * plants table in the editor. Its GameEntityType setter ignores assignments. Unlike the base, its
 * task text localizes the object's name key before inserting it.
 */
using System.ComponentModel;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class PlantBuiltCondition : ObjectBuiltCondition
	{
		[JsonProperty("identifier")]
		[TypeConverter(typeof(WonderlandEditor.ExcelFieldConverter))]
		[ExcelField("plants", "identifier")]
		public override string Identifier{get;set;}
		
		
		public override GameEntityType GameEntityType
		{
			get
			{
				return GameEntityTypeStone.PLANT;
			}
			set
			{
			}
		}
		
		public override string GetTaskText ()
		{
			return Loca.Get ("task_plant_built_text", "identifier", Loca.Get ((string)this.GameEntityType + "_" + this.Identifier + "_name"));
		}
	}
}
