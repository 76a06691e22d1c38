/*
 * Lets an enemy act without input. Its AI strategy picks a skill and targets from all combatants.
 * onDone is passed straight to BeginSkillUsage, so the turn continues when the skill finishes.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.AI;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.CombatStates {
	class EnemyAttackState : CombatantAttackState {

		public override void Execute(ICombatant combatant, Action onDone, IEnumerable<ICombatant> combatants) {
			MonoBehaviour.print("enemy attacks");

			var ai = combatant.GetAIStrategy();
			var decision = ai.GetNextSkill(combatant, combatants);

			combatant.BeginSkillUsage(decision.Skill, decision.Targets, onDone);
		}

	}
}
