/*
 * Plays one faction's turn. It walks that faction's combatants in order: each living one acts
 * through a new T, and dead ones are skipped. After every combatant it publishes a
 * CombatantHandledMessage and checks that both sides still have someone alive. It reports back
 * through OnDone with null to end the combat, or with the configured next state to pass the turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat.Messages;

namespace GalsaNia.Quatatia.Modules.Combat.CombatStates {
	public class CombatFactionAttackState<T> : ICombatState where T : CombatantAttackState, new() {
		private IEnumerable<ICombatant> _combatants;
		private IEnumerator<ICombatant> _factionCombatantsEnumerator;
		private CombatFaction _faction;
		private Type _nextState;

		public CombatFactionAttackState(IEnumerable<ICombatant> combatants, Type nextState, CombatFaction faction) {
			_combatants = combatants;
			_nextState = nextState;
			_faction = faction;
		}

		public StateDone OnDone { get; set; }

		public void Execute(Type lastState) {
			UnityEngine.MonoBehaviour.print("Execute state: " + GetType());
			// The faction filter is lazy, and health is checked only when a combatant's turn
			// comes. A combatant killed earlier in the same turn is therefore skipped.
			_factionCombatantsEnumerator = _combatants.Where(e => e.Data.Faction == _faction).GetEnumerator();
			_factionCombatantsEnumerator.MoveNext();
			HandleCombatant(_factionCombatantsEnumerator.Current);
		}

		public void HandleCombatant(ICombatant combatant) {
			if (combatant.Data.CurrentHealth > 0) {
				// The attack state calls OnCombatantHandled when its action finishes, so the next
				// combatant acts only after the previous one is done.
				new T().Execute(combatant, OnCombatantHandled, _combatants);
			}
			else {
				OnCombatantHandled();
			}
		}

		public void OnCombatantHandled() {
			ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>()
				.Publish(new CombatantHandledMessage(this, _factionCombatantsEnumerator.Current));

			// Checked after every combatant, so combat can end mid-turn as soon as one side is
			// wiped out.
			if (!ValidateCombat()) {
				OnDone(this, null);
			}
			else if (_factionCombatantsEnumerator.MoveNext()) {
				HandleCombatant(_factionCombatantsEnumerator.Current);
			}
			else {
				OnDone(this, _nextState);
			}
		}

		private bool ValidateCombat() {
			// True only when each side still has at least one combatant with health above 0.
			return _combatants.Where(e => e.Data.Faction == CombatFaction.Enemy).Any(e => e.Data.CurrentHealth > 0) && _combatants.Where(e => e.Data.Faction == CombatFaction.Player).Any(e => e.Data.CurrentHealth > 0);
		}
	}
}
