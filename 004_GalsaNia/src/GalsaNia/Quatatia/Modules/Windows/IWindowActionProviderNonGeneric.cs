namespace GalsaNia.Quatatia.Modules.Windows
{
    /// <summary>
    /// Untyped side of IWindowActionProvider&lt;T&gt;: the Navigator hands a window the action of a
    /// Navigate message without knowing the window's action type.
    /// </summary>
    public interface IWindowActionProvider
    {
        void SetWindowAction(BaseWindowAction action);
    }
}
