/*
 * Hook with a single parameterless OnRendererInit call.
 */
namespace GalsaNia.Quatatia.Park.EntityModules
{
	public interface IRenderListenerModule
	{
		void OnRendererInit();
	}
}
