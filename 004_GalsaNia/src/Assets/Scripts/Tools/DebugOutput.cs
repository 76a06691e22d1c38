/*
 * Shows one replaceable block of debug text over the right half of the screen. Enabling the
 * component blanks the text and publishes it through the static Instance. Each DrawDebugText call
 * overwrites whatever was shown before.
 */
using UnityEngine;

namespace Assets.Scripts.Tools
{
    public class DebugOutput : MonoBehaviour
    {
        public static DebugOutput Instance;
        private string output;

        private void OnEnable()
        {
            ClearDebugText();
            SetInstance();
        }

        public void SetInstance()
        {
            // The component enabled last takes over Instance.
            Instance = this;
        }

        public void DrawDebugText(string text)
        {
            output = text;
        }

        public void ClearDebugText()
        {
            output = string.Empty;
        }

        // Draw Debug Text in the right half of the screen
        private void OnGUI()
        {
            // Default settings
            var sWidth = Screen.width;
            var sHeight = Screen.height;               
            var txtstyle = new GUIStyle();
            var rect = new Rect(sWidth / 2, 0f, sWidth / 2, sHeight);
            txtstyle.alignment = TextAnchor.UpperLeft;
            // Integer arithmetic, so a 1080-pixel-high screen gives 2160 / 100 = 21, which is
            // about 2% of the height, rounded down.
            txtstyle.fontSize = sHeight*2/100; // 2%
            txtstyle.normal.textColor = new Color(1, 1, 1, 1);
            GUI.Label(rect, output, txtstyle);
        }
    }
}
