/*
 * Trigger condition that adds one to its progress for each finished combat, counting only
 * victories when victory_required is set.
 */
using System;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {
	
	public class CombatFinishedCondition : VOCondition {
		[JsonProperty("victory_required")]
		public bool VictoryRequired { get; set; }
		
		protected override int CalcProgress() {
			return Progress;
		}

		protected override void Init() {
			Subscribe(_bus.Subscribe<CombatFinishedMessage>(OnCombatFinished));
		}

		private void OnCombatFinished(CombatFinishedMessage obj) {
			// Read as (VictoryRequired && Victory) || !VictoryRequired: without the flag every
			// finish counts.
			if (VictoryRequired && obj.Victory || !VictoryRequired) {
				Progress++;
			}
		}

	}

}
