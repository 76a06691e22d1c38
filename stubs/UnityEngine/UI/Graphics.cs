// Stands in for the Unity engine: UI graphics (Graphic, Text, Image, RawImage) and text lines, holding their values.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UILineInfo
    {
        public int startCharIdx;
    }

    public class TextGenerator
    {
        private readonly List<UILineInfo> _lines = new List<UILineInfo>();

        internal TextGenerator(string text)
        {
            _lines.Add(new UILineInfo());
            for (int i = 0; i < text.Length; i++)
                if (text[i] == '\n') _lines.Add(new UILineInfo { startCharIdx = i + 1 });
        }

        public int lineCount { get { return _lines.Count; } }
        public IList<UILineInfo> lines { get { return _lines; } }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A drawable UI element; nothing is drawn, the values are kept.</summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color { get { return _color; } set { _color = value; } }
        public virtual Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string _text = string.Empty;

        public virtual string text { get { return _text; } set { _text = value ?? string.Empty; } }
        public Font font { get; set; }
        public bool supportRichText { get; set; } = true;

        /// <summary>Lines as laid out; without font metrics a line ends only at a line break.</summary>
        public TextGenerator cachedTextGeneratorForLayout { get { return new TextGenerator(text); } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }
}
