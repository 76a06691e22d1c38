/*
 * Declares a no-argument closed-callback type and a config that holds one such delegate.
 */
namespace GalsaNia.Quatatia.Input.ContextMenu
{
    public delegate void ContextMenuClosed ();

    public interface IContextMenuConfig
    {
        ContextMenuClosed OnClosed { get; set; }
    }
}
