/*
 * Circle layout directions: Counterclockwise is 0 and Clockwise is 1.
 */
namespace GalsaNia.Scripts.Layout
{
	public enum CircleDirection
	{
		Counterclockwise,
		Clockwise
	}
}
