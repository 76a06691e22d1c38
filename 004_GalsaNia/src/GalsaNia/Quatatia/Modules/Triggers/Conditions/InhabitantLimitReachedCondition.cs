/*
 * Task condition whose progress is 1 when the main park's dwarf count equals its living-space
 * limit, and 0 otherwise.
 */
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.Inhabitants.Messages;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class InhabitantLimitReachedCondition : VOCondition
	{
		protected override int CalcProgress()
		{
			// Reads the Main instance rather than Current.
			int currentInhabitants = ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.CurrentDwarfInhabitants;
			int inhabitantLimit = ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.MaxDwarfInhabitants;
			// Only exact equality counts; a count above the limit gives 0.
			return currentInhabitants == inhabitantLimit ? 1 : 0;
		}
		
		protected override void Init()
		{
			// Only inhabitant count changes trigger a refresh; a limit change alone does not.
			Subscribe(_bus.Subscribe<InhabitantAmountChangedMessage> (OnInhabitantAmount));
		}
		
		void OnInhabitantAmount (InhabitantAmountChangedMessage obj)
		{
			RefreshProgress ();
		}

		public override string GetTaskText ()
		{
			return Services.Loca.Get ("task_inhabitant_limit_reached_text");
		}
	}
}
