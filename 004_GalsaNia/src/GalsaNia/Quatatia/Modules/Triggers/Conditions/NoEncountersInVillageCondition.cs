/*
 * Trigger condition met while the main instance holds no entities of the ENEMIES type. It
 * recalculates whenever the combats_won statistic changes.
 */
using System;
using System.Linq;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Statistics.Messages;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {
	
	public class NoEncountersInVillageCondition : VOCondition {
		/// <summary>
		/// Set in Init, so CalcProgress needs Init to have run first.
		/// </summary>
		private IInstanceManager _instanceManager;

		protected override void Init() {
			_instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
			Subscribe(_bus.Subscribe<StatisticChangedMessage>(OnStatisticChanged));
		}

		private void OnStatisticChanged(StatisticChangedMessage msg) {
			if (msg.Stat == "combats_won") {
				RefreshProgress();
			}
		}

		protected override int CalcProgress() {
			// 1 means no enemies remain, 0 means at least one is present.
			return _instanceManager.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.ENEMIES).Count() > 0 ? 0 : 1;
		}
	}
}
