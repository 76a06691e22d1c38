/*
 * Actor motion states, from Idle at 0 to PlayAnimation at 8.
 */
namespace GalsaNia.Scripts.Actors
{
	public enum MotionState
	{
		Idle,
		StartWalk,
		Walk,
		StartTurnAround,
		StandTurn,
		StartStandTurn,
		TurnAround,
		Stop,
		PlayAnimation
	}
}
