/*
 * Task condition whose progress is the village's current decoration value, recomputed on each
 * decoration change. A second class, linked to the condition through ConditionGenerator, holds
 * min_deco_value and max_deco_value read from JSON.
 */
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Decoration.Messages;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class DecorationValueInVillageCondition : VOCondition
	{
		protected override int CalcProgress()
		{
			// The cast truncates, so 149.9 gives progress 149.
			return (int) ServiceLocator.Instance.GetService<IDecorationManager> ().CurrentDecoValue;
		}

		protected override void Init()
		{
			Subscribe(_bus.Subscribe<DecorationValueChangedMessage> (OnDecorationChanged));
		}

		void OnDecorationChanged (DecorationValueChangedMessage obj)
		{
			RefreshProgress ();
		}

		public override string GetTaskText ()
		{
			return Services.Loca.Get ("task_decoration_value_changed_text");
		}
	}
	
	[ConditionGenerator (typeof (DecorationValueInVillageCondition))]
	public class GeneratableDecorationValueInVillageCondition : VOGeneratableCondition
	{
		[Newtonsoft.Json.JsonProperty ("min_deco_value")]
		public int MinDecoValue{ get; set;}

		[Newtonsoft.Json.JsonProperty ("max_deco_value")]
		public int MaxDecoValue{ get; set;}
	}
}
