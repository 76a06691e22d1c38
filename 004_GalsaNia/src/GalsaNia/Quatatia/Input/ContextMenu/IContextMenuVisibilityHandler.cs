/*
 * Three callbacks around a context menu: before it opens, after it opens, and after it closes.
 */
namespace GalsaNia.Quatatia.Input.ContextMenu
{
    public interface IContextMenuVisibilityHandler
    {
        void OnContextMenuPreOpen ();
        void OnContextMenuOpened ();
        void OnContextMenuClosed ();
    }
}
