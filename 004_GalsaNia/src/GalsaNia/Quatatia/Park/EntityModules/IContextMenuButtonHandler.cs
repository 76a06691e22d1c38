/*
 * Internal hook called through the parameterless OnContextMenuButtonsPrepare.
 */
namespace GalsaNia.Quatatia.Park.EntityModules
{
	internal interface IContextMenuButtonHandler
	{
		void OnContextMenuButtonsPrepare();
	}
}
