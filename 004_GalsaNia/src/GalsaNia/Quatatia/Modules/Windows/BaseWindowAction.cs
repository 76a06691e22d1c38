namespace GalsaNia.Quatatia.Modules.Windows
{
    /// <summary>
    /// Opening parameters that a Navigate message hands to a window; each window that takes
    /// parameters derives its own action from this.
    /// </summary>
    public abstract class BaseWindowAction
    {
    }
}
