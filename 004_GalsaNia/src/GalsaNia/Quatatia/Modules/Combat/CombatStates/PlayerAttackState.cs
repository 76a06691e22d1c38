/*
 * Player turn for one combatant. Execute publishes a message that opens the skill selection UI and
 * stores the context. OnSelectionDone hides the UI and starts the chosen skill. OnActionDone then
 * hands control back to the faction state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Combat.Skills;

namespace GalsaNia.Quatatia.Modules.Combat.CombatStates {
	public class PlayerAttackState : CombatantAttackState {

		private ICombatant _combatant;
		private IEnumerable<ICombatant> _combatants;
		private Action _onDone;

		public override void Execute(ICombatant combatant, Action onDone, IEnumerable<ICombatant> combatants) {
			_onDone = onDone;
			_combatant = combatant;
			_combatants = combatants;
			UnityEngine.MonoBehaviour.print("player attacks");

			ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>()
				.Publish(new ToggleSkillSelectionUIMessage(this, true, combatant, OnSelectionDone));
		}

		private void OnSelectionDone(ICombatSkill skill, ICombatant target) {
			ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>()
				.Publish(new ToggleSkillSelectionUIMessage(this, false, null, null));

			// Single-target skills hit only the chosen combatant. Other skills hit every living
			// combatant of the chosen target's faction.
			if (skill.TargetType == TargetType.SingleTarget) {
				_combatant.BeginSkillUsage(skill, Enumerable.Repeat(target, 1), OnActionDone);
			}
			else {
				// Example: with three enemies, one of them dead, choosing any enemy for an area
				// skill targets the two living ones; the filter runs when BeginSkillUsage
				// enumerates it.
				_combatant.BeginSkillUsage(skill, _combatants.Where(e => e.Data.Faction == target.Data.Faction && e.Data.CurrentHealth > 0), OnActionDone);
			}
		}

		private void OnActionDone() {
			_onDone();
		}

	}
 }
