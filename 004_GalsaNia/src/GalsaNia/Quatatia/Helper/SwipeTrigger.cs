/*
 * Swipe results by direction, with None as the default value 0.
 */
namespace GalsaNia.Quatatia.Helper
{
	public enum SwipeTrigger
	{
		None,
		Left,
		Right,
		Up,
		Down
	}
}
