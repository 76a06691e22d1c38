/*
 * An empty result type for backend calls whose reply carries no data.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
	public class NullResult
	{
	}
}
