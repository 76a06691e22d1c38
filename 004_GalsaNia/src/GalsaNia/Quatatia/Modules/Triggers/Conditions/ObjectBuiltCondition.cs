/*
 * Tracks how many objects with a given identifier have been built, using the statistic named after
 * the identifier with "_built" appended. Progress is read from statistics, and each
 * statistic-changed message for that field recomputes it. Subclasses supply the entity type and
 * identifier, which build both the statistic name and the task text.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Statistics.Messages;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public abstract class ObjectBuiltCondition : StatisticChangedCondition
	{
		[Browsable(false)]
		public abstract GameEntityType GameEntityType
		{
			get;
			set;
		}
		
		public abstract string Identifier
		{
			get;
			set;
		}
		

		protected override string StatisticField
		{
			get {
				return Identifier + "_built";
			}
		}

		
		protected override void OnStatisticChanged (StatisticChangedMessage msg)
		{
			if (msg.Stat == StatisticField) {
				RefreshProgress ();
			}
		}
		
		protected override int CalcProgress ()
		{
			return (int)_statistics.GetStatValue (StatisticField);
		}
		
		public override string GetTaskText ()
		{
			return Loca.Get ("task_build_object_text", "identifier", (string)GameEntityType + "_" + Identifier + "_name");
		}
		

	}
}
