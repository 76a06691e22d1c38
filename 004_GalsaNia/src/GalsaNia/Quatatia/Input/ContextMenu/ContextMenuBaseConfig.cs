namespace GalsaNia.Quatatia.Input.ContextMenu
{
    /// <summary>
    /// Context menu base Config.
    /// </summary>
    public class ContextMenuBaseConfig : IContextMenuConfig
    {
        /// <summary>
        /// Gets or sets the On Closed.
        /// </summary>
        /// <value>The on closed.</value>
        public ContextMenuClosed OnClosed
        {
            // Settable so a caller can attach a close callback after the config is built; it may
            // be left null.
            get;
            set;
        }
    }
}
