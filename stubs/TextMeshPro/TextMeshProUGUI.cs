// Stands in for TextMesh Pro: TextMeshProUGUI, a UI text whose rich text is parsed for its characters and links; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        /// <summary>The characters and links of the current text, laid into the current rectangle.</summary>
        public TMP_TextInfo textInfo
        {
            get { return new TMP_TextInfo(_text, rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f)); }
        }
    }
}
