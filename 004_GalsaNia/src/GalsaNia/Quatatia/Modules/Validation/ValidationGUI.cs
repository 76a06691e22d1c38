/*
 * Supplies shared GUIStyles for validation labels. Each style is created on first request and
 * cached in a static dictionary, so later calls for the same style value return the same instance.
 * Entries are never removed.
 */
using System.Collections.Generic;
using UnityEngine;


namespace GalsaNia.Quatatia.Modules.Validation
{
    public class ValidationGUI
    {
        static Dictionary<ValidationStyle, GUIStyle> _styles = new Dictionary<ValidationStyle, GUIStyle>();
        public static GUIStyle GetValidationGUIStyle(ValidationStyle style)
        {

            GUIStyle guiStyle;
            // On a miss the style is built as 14-point bold text. Its colour follows the requested
            // kind: white for normal, green for success, red for error.
            if (!_styles.TryGetValue(style, out guiStyle))
            {
                guiStyle = new GUIStyle();
                guiStyle.fontSize = 14;
                guiStyle.fontStyle = FontStyle.Bold;
                switch (style)
                {
                    case ValidationStyle.normal:
                        guiStyle.normal.textColor = Color.white;
                        break;
                    case ValidationStyle.success:
                        guiStyle.normal.textColor = Color.green;
                        break;
                    case ValidationStyle.error:
                        guiStyle.normal.textColor = Color.red;
                        break;
                }
                _styles.Add(style, guiStyle);
            }
            return guiStyle;
        }

    }
}
