/*
 * Four lowercase categories; @event escapes the keyword, so the member is named event.
 */
namespace GalsaNia.Quatatia.Modules.Items.Patterns
{
	public enum PatternCategory
	{
		pattern,
		color,
		gradient,
		@event
	}
}
