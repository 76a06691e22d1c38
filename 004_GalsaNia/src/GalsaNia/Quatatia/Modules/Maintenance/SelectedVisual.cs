/*
 * Shows a debug panel at the bottom of the screen: code calls the static SetDebug with an object
 * and a drawing callback. OnGUI then invokes that callback inside a scrollable, semi-transparent
 * grey area until Clear is pressed. The last instance to run Awake is the one used.
 */
using System;

using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Maintenance
{
    public class SelectedVisual : MonoBehaviour
    {
        /// <summary>
        /// Bottom fifth of the screen, using the size at creation; for example, 1920x1080 gives x
        /// 0, y 864, width 1920, height 216. As a public field, a value serialized in the Inspector
        /// replaces it.
        /// </summary>
        public Rect _drawingArea = new Rect(0.0f, Screen.height - (Screen.height/5.0f), Screen.width, Screen.height/5.0f);

        private static SelectedVisual _instance;

        private Action<object> _draw;
        private object _toDraw;

        private Vector2 _scrollPos = Vector2.zero;
        private Texture2D _bgTexture;
        private GUIStyle _bgStyle;

        public SelectedVisual()
        {
        }

        public void Awake()
        {
            _instance = this;
        }

        public static void SetDebug(object toDraw, Action<object> draw)
        {
            if (_instance == null)
            {
                // Calls made before any instance has awoken are dropped.
                return;
            }
            _instance._draw = draw;
            _instance._toDraw = toDraw;
        }

        public void OnGUI()
        {
            if (_draw == null || _toDraw == null)
            {
                return;
            }

            GUILayout.BeginArea(_drawingArea);

            _scrollPos = GUILayout.BeginScrollView(_scrollPos, GetBackgroundStyle());

            _draw(_toDraw);

            if (GUILayout.Button("Clear"))
            {
                // Clearing both fields makes the next OnGUI return at the first check.
                _draw = null;
                _toDraw = null;
            }

            GUILayout.EndScrollView();

            GUILayout.EndArea();
        }

        protected GUIStyle GetBackgroundStyle()
        {
            if (_bgTexture == null)
            {
                _bgTexture = new Texture2D(1, 1);

                Color color = new Color(0.7f, 0.7f, 0.7f, 0.7f);

                _bgTexture.SetPixel(0, 0, color);
                _bgTexture.Apply();
            }

            if (_bgStyle == null)
            {
                _bgStyle = new GUIStyle();
                _bgStyle.normal.background = _bgTexture;
            }

            return _bgStyle;
        }
    }
}
