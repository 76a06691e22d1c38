using System;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Input.ContextMenu
{
    /// <summary>
    /// Set Context menu visibility message.
    /// </summary>
    public class SetContextMenuVisibilityMessage : MessageBase
    {
        /// <summary>
        /// Sets the ContextMenu to hide or show.
        /// </summary>
        /// <value>The context menu.</value>
        public Type ContextMenu
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="SetContextMenuVisibilityMessage"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetContextMenuVisibilityMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="contextMenu">ContextMenu to hide or show.</param>
        /// <param name="visible">If set to <c>true</c> set the ContextMenu visible.</param>
        public SetContextMenuVisibilityMessage(object sender, bool visible, Type contextMenu = null) : base(sender)
        {
            // ContextMenu defaults to null when not passed, so a message may carry only the
            // visibility flag.
            ContextMenu = contextMenu;
            // True asks for the menu to be shown, false for it to be hidden; one message type
            // covers both directions.
            Visible = visible;
        }
    }

    /// <summary>
    /// Show Context menu message.
    /// </summary>
    public class ShowContextMenuMessage : MessageBase
    {
        /// <summary>
        /// Gets the Config.
        /// </summary>
        /// <value>The config.</value>
        public IContextMenuConfig Config
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the ContextMenu.
        /// </summary>
        /// <value>The context menu.</value>
        public Type ContextMenu
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <value>The entity.</value>
        public GameEntity Entity
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowContextMenuMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="contextMenu">ContextMenu.</param>
        /// <param name="entity">Entity.</param>
        /// <param name="config">Config.</param>
        public ShowContextMenuMessage(object sender, Type contextMenu, GameEntity entity, IContextMenuConfig config = null) : base(sender)
        {
            // The menu is identified by its Type rather than an instance, so the receiver picks or
            // creates the matching menu.
            ContextMenu = contextMenu;
            // The entity the menu is opened for; it is stored as given, and the constructor does
            // not check it for null.
            Entity = entity;
            // Config is optional and stays null when omitted, so receivers must handle a menu
            // shown without one.
            Config = config;
        }
    }
}
