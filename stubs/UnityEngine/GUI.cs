// Stands in for the Unity engine: the immediate-mode GUI; nothing is drawn, a tester's click on a control (by its label) or text typed into a field (by the label before it) is answered the frame that control is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { normal = new GUIStyleState(); }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            fixedHeight = other.fixedHeight;
        }

        public GUIStyleState normal { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float fixedHeight { get; set; }

        /// <summary>Without font metrics: half the font size per character, one font size per line (12 when unset).</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            float size = fontSize > 0 ? fontSize : 12f;
            var lines = (content.text ?? string.Empty).Split('\n');
            return new Vector2(lines.Max(l => l.Length) * size / 2f, lines.Length * size);
        }
    }

    public class GUISkin
    {
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public class GUIContent
    {
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;

        /// <summary>The tester's clicks (Value null) and typed texts, by label, answered one after another.</summary>
        private static readonly List<KeyValuePair<string, string>> _events = new List<KeyValuePair<string, string>>();
        private static string _lastLabel;

        public static void Label(Rect position, string text) { _lastLabel = text; }
        public static void Label(Rect position, string text, GUIStyle style) { _lastLabel = text; }

        internal static void Click(string label) { _events.Add(new KeyValuePair<string, string>(label, null)); }
        internal static void Type(string label, string text) { _events.Add(new KeyValuePair<string, string>(label, text)); }

        /// <summary>Before the frame's OnGUI: no label is drawn yet.</summary>
        internal static void BeginFrame() { _lastLabel = null; }

        internal static void Reset()
        {
            _events.Clear();
            _lastLabel = null;
        }

        internal static void Labelled(string text) { _lastLabel = text; }

        /// <summary>Whether the next click is on the control with this text, which takes it.</summary>
        internal static bool Clicked(string text)
        {
            if (_events.Count == 0 || _events[0].Value != null || _events[0].Key != text) return false;
            _events.RemoveAt(0);
            return true;
        }

        /// <summary>The field's text: the next typed text if it goes into the field after the last label drawn.</summary>
        internal static string Typed(string text)
        {
            if (_events.Count == 0 || _events[0].Value == null || _events[0].Key != _lastLabel) return text;
            string typed = _events[0].Value;
            _events.RemoveAt(0);
            return typed;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Labelled(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Labelled(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Typed(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Clicked(text) ? !value : value; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void FlexibleSpace() { }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
