namespace GalsaNia.Quatatia.Modules.Windows
{
    /// <summary>
    /// Window that is opened with parameters of its own action type. An action of another type
    /// leaves _windowAction null, the same as opening without one.
    /// </summary>
    public class BaseWindow<WindowActionType> : BaseWindow, IWindowActionProvider<WindowActionType>, IWindowActionProvider
        where WindowActionType : BaseWindowAction
    {
        protected WindowActionType _windowAction;

        public void SetWindowAction(WindowActionType action)
        {
            _windowAction = action;
        }

        void IWindowActionProvider.SetWindowAction(BaseWindowAction action)
        {
            SetWindowAction(action as WindowActionType);
        }
    }
}
