/*
 * Motion outcomes: Success is 0, Canceled is 1 and Failed is 2.
 */
namespace GalsaNia.Scripts.Actors
{
	public enum MotionActionResult
	{
		Success = 0,
		Canceled = 1,
		Failed = 2
	}
}
