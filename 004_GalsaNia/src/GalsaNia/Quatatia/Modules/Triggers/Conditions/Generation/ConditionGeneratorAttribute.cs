/*
 * Class attribute that names the condition type a generatable template produces; the
 * VOGeneratableCondition constructor throws if a subclass lacks it.
 */
using System;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation
{
	[AttributeUsageAttribute( AttributeTargets.Class  , AllowMultiple=false)]
	public class ConditionGeneratorAttribute : Attribute
	{
		public ConditionGeneratorAttribute (Type conditionGeneratorClass)
		{
			ConditionGeneratorClass = conditionGeneratorClass;
		}
		
		public Type ConditionGeneratorClass{ get; private set;}
	}
}
