/*
 * Trigger condition that follows the player_died statistic: progress starts at 0 and is set to the
 * statistic's current value each time it changes.
 */
using System;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {
	
	public class PlayerDiedAtLeastCondition : StatisticChangedCondition {

		protected override string StatisticField { get { return "player_died"; } }

		protected override int CalcProgress() {
			return 0;
		}

		protected override void OnStatisticChanged(Statistics.Messages.StatisticChangedMessage msg) {
			if (msg.Stat == StatisticField) {
				// The statistic value is cast to int, so any fraction is dropped.
				Progress = (int)_statistics.GetStatValue(StatisticField);
			}
		}
	}

}
