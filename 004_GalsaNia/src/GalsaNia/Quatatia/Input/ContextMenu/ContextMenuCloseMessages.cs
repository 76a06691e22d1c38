using System;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Input.ContextMenu
{
    /// <summary>
    /// Context menu closed message.
    /// </summary>
    public class ContextMenuClosedMessage : MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContextMenuClosedMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public ContextMenuClosedMessage(object sender) : base(sender)
        {
        }
    }

    /// <summary>
    /// Hide Context menu.
    /// </summary>
    public class HideContextMenuMessage : MessageBase
    {
        /// <summary>
        /// Sets the ContextMenu to hide.
        /// </summary>
        /// <value>The context menu.</value>
        public Type ContextMenu
        {
            // Fixed at construction so handlers cannot retarget the message after it is sent.
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HideContextMenuMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="contextMenu">ContextMenu to hide.</param>
        public HideContextMenuMessage(object sender, Type contextMenu = null) : base(sender)
        {
            // A null type is allowed by default and is stored as given; receivers must handle the
            // case with no specific menu.
            ContextMenu = contextMenu;
        }
    }

    /// <summary>
    /// Message for refreshing context menu.
    /// </summary>
    public class RefreshContextMenuMessage : MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshContextMenuMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public RefreshContextMenuMessage(object sender) : base(sender)
        {
        }
    }
}
