using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView
{
    /// <summary>
    /// Base of every page of the DebugView: its name, description and place in the index, the
    /// show/hide/update hooks the view calls, and the two drawing passes (static part above the
    /// scroll view, scrolled part inside it).
    /// </summary>
    public abstract class AbstractDebugMode
    {
        /// <summary>
        /// Colours for the text of styles made by CreateFontStyle.
        /// </summary>
        public enum FontColor
        {
            TEXT,
            HIGHLIGHT
        }

        /// <summary>
        /// True between Show and Hide, i.e. while this mode is the one the view displays.
        /// </summary>
        protected bool _active;

        /// <summary>
        /// The view's button style; it is created in the view's first OnGUI, so it is read each
        /// time rather than copied.
        /// </summary>
        protected static GUIStyle BUTTON_STYLE
        {
            get { return DebugView.BUTTON_STYLE; }
        }

        /// <summary>
        /// The view's label style, see BUTTON_STYLE.
        /// </summary>
        protected static GUIStyle LABEL_STYLE
        {
            get { return DebugView.LABEL_STYLE; }
        }

        public abstract string Name { get; }

        public abstract string Description { get; }

        /// <summary>
        /// Order within the category; the view sorts by Category * 10000 + Priority.
        /// </summary>
        public abstract int Priority { get; }

        public virtual DebugViewCategory Category
        {
            get { return DebugViewCategory.MISC; }
        }

        public virtual void Show()
        {
            _active = true;
        }

        public virtual void Hide()
        {
            _active = false;
        }

        /// <summary>
        /// Called by the view every frame for every mode, shown or not.
        /// </summary>
        public virtual void Update(bool viewEnabled)
        {
        }

        /// <summary>
        /// Drawn above the scroll view, so it stays in place while the content scrolls.
        /// </summary>
        public abstract void PrintStaticContent();

        public abstract void PrintScrollViewContent();

        /// <summary>
        /// Called from the view's OnDrawGizmos while the view is enabled and this mode is shown.
        /// </summary>
        public virtual void DrawGizmos()
        {
        }

        /// <summary>
        /// A button-based style with the given font size, font style, text colour and alignment.
        /// </summary>
        protected static GUIStyle CreateFontStyle(int fontSize, FontStyle fontStyle, FontColor color, TextAnchor alignment)
        {
            GUIStyle style = new GUIStyle(GUI.skin.button);
            style.fontSize = fontSize;
            style.fontStyle = fontStyle;
            style.alignment = alignment;
            style.normal.textColor = GetColor(color);
            return style;
        }

        private static Color GetColor(FontColor color)
        {
            switch (color)
            {
                case FontColor.HIGHLIGHT:
                    return Color.yellow;
                default:
                    return Color.white;
            }
        }
    }
}
