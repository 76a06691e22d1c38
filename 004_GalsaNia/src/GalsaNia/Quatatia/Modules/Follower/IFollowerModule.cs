/*
 * Two parameterless hooks, Activated and Deactivated, with no return values.
 */
namespace GalsaNia.Quatatia.Modules.Follower
{
	public interface IFollowerModule
	{
		void Activated();
		void Deactivated();
	}
}
