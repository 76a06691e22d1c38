/*
 * Trigger condition that counts each combat start message as one step of progress.
 */
using System;
using GalsaNia.Quatatia.Modules.Combat.Messages;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {
	
	public class CombatStartedCondition : VOCondition {
		
		/// <summary>
		/// Progress is the running count kept by OnCombatStarted.
		/// </summary>
		protected override int CalcProgress() {
			return Progress;
		}

		protected override void Init() {
			Subscribe(_bus.Subscribe<CombatStartedMessage>(OnCombatStarted));
		}

		private void OnCombatStarted(CombatStartedMessage obj) {
			Progress++;
		}
	}
}
