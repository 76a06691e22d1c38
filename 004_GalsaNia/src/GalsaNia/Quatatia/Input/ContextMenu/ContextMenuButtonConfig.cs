using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Dialogues;

namespace GalsaNia.Quatatia.Input.ContextMenu
{
    /// <summary>
    /// Data of one context menu button, as an entity module's IContextMenuButtonProvider hands it
    /// to the menu. A new config is enabled, visible and closes the menu on click.
    /// </summary>
    public class ContextMenuButtonConfig
    {
        private bool _enabled = true;
        private bool _closeOnClick = true;

        /// <summary>
        /// Name of the icon sprite; null or empty hides the icon.
        /// </summary>
        public string Icon { get; set; }

        public string ToolTip { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// Sort key of the menu: lower values come first (see ContextMenuButtonPriority).
        /// </summary>
        public float Priority { get; set; }

        /// <summary>
        /// Runs on a click while the button is enabled.
        /// </summary>
        public ContextMenuButton.ContextMenuButtonClicked ClickDelegate { get; set; }

        /// <summary>
        /// Runs on a click while the button is disabled.
        /// </summary>
        public ContextMenuButton.ContextMenuButtonClicked ClickWhileDisabledDelegate { get; set; }

        public bool CloseOnClick
        {
            get { return _closeOnClick; }
            set { _closeOnClick = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool Hidden { get; set; }

        /// <summary>
        /// Plays the icon wiggle animation.
        /// </summary>
        public bool Animated { get; set; }

        public bool ShowNewIndicator { get; set; }

        public int NewItemsCount { get; set; }

        /// <summary>
        /// Dialogue text the button starts or ends; a button with one is drawn as a dialogue
        /// button.
        /// </summary>
        public IDialogueText DialogueText { get; set; }

        /// <summary>
        /// Shows the new indicator with the given count; a count of zero or less hides it.
        /// </summary>
        public void ShowNewItemsIndicator(int count)
        {
            NewItemsCount = count;
            ShowNewIndicator = count > 0;
        }
    }
}
