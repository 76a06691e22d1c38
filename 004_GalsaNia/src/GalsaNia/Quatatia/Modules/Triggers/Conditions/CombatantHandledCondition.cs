/*
 * Trigger condition whose progress reflects only the most recent combatant handled message: it
 * becomes 1 when that combatant matches the configured skill user kind and 0 otherwise.
 */
using System;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.Messages;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {
		
	public class CombatantHandledCondition : VOCondition {
		[JsonProperty("skill_user")]
		public SkillUser SkillUser { get; set; }
		
		protected override int CalcProgress() {
			return Progress;
		}

		protected override void Init() {
			Subscribe(_bus.Subscribe<CombatantHandledMessage>(OnSkillUsed));
		}

		private void OnSkillUsed(CombatantHandledMessage obj) {
			switch (SkillUser) {
			case SkillUser.Player:
				// Progress is overwritten rather than summed, so a later non-matching message
				// resets it to 0. The player matches only the two exact object ids; advisors match
				// by a case-sensitive substring; enemies match by faction.
				Progress = obj.User.Data.GameObjectId == "combatant_Male" || obj.User.Data.GameObjectId == "combatant_Female" ? 1 : 0;
				break;
			case SkillUser.Advisor:
				Progress = obj.User.Data.GameObjectId.Contains("advisor") ? 1 : 0;
				break;
			case SkillUser.Enemy:
				Progress = obj.User.Data.Faction == CombatFaction.Enemy ? 1 : 0;
				break;
			}
		}

	}

}
