/*
 * Contract for objects that expose a single parameterless Bake operation.
 */
namespace CinemaDirector.Helpers
{
	internal interface IBakeable
	{
		void Bake();
	}
}
