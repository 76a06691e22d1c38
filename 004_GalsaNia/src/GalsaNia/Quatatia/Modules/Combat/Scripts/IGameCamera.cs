/*
 * Camera contract with separate Activate and DeActivate calls.
 */
namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
	public interface IGameCamera
	{
		void Activate();
		void DeActivate();
	}
}
