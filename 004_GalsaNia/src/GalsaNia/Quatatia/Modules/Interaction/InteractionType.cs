/*
 * Four interaction modes, from MoveAndClick = 0 to Collide = 3.
 */
namespace GalsaNia.Quatatia.Modules.Interaction
{
	public enum InteractionType
	{
		MoveAndClick,
		MoveAndDrop,
		Click,
		Collide,
	}
}
