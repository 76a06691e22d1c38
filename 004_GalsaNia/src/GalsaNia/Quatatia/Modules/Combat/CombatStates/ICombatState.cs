/*
 * Combat state contract: Execute takes the previous state's Type, and the OnDone delegate reports
 * the state together with the next state's Type.
 */
using System;

namespace GalsaNia.Quatatia.Modules.Combat.CombatStates
{
	public interface ICombatState
	{
		StateDone OnDone { get; set; }
		
		void Execute (Type lastState);
	}
	
	public delegate void StateDone (ICombatState state, Type nextStateType);
}
