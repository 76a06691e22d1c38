/*
 * Switches between registered states by their exact runtime type. A state reporting a next type
 * runs it, passing its own type as lastState. A null next type exits and invokes the completion
 * callback. States must be added before Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.CombatStates {
	public class CombatStateMachine {

		private ICombatState _currentState;
		
		private Action _onDone;
		private List<ICombatState> _states = new List<ICombatState>();

		public CombatStateMachine(Action onDone) {
			_onDone = onDone;
		}

		public void AddState(ICombatState state) {
			state.OnDone = OnStateDone;
			_states.Add(state);
		}
		
		private void OnStateDone(ICombatState state, Type nextStateType) {
			if (nextStateType != null) {
				// First throws InvalidOperationException when no state has this exact type, and
				// picks the earliest-added state if several share it.
				_currentState = _states.First(e => e.GetType() == nextStateType);
				_currentState.Execute(state.GetType());
			} else {
				Exit();
			}
		}

		public void Run(Type entryState) {
			_currentState = _states.First(e => e.GetType() == entryState);
			_currentState.Execute(null);
		}

		private void Exit() {
			MonoBehaviour.print("exit combat");
			_onDone();
		}
		
	}
}
