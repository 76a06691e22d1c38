/*
 * Receives a window action whose type must derive from BaseWindowAction.
 */
namespace GalsaNia.Quatatia.Modules.Windows
{
    public interface IWindowActionProvider<WindowActionType>
        where WindowActionType : BaseWindowAction
    {
        void SetWindowAction(WindowActionType action);
    }
}
