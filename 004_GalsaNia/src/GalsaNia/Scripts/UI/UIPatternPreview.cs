using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Scripts.UI
{
    /// <summary>
    /// Shows a section of a pattern texture in the RawImage. The offset, in texture pixels, moves
    /// the section to the right, so previews side by side can show different parts of one pattern.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class UIPatternPreview : MonoBehaviour
    {
        public void Init(Texture texture, int offset)
        {
            RawImage image = GetComponent<RawImage>();
            image.texture = texture;
            SetOffset(image, texture != null && texture.width > 0 ? (float)offset / texture.width : 0f);
        }

        /// <summary>
        /// Lets go of the texture, so a closed popup does not keep it loaded.
        /// </summary>
        public void DeInit()
        {
            RawImage image = GetComponent<RawImage>();
            image.texture = null;
            SetOffset(image, 0f);
        }

        private static void SetOffset(RawImage image, float x)
        {
            Rect uv = image.uvRect;
            uv.x = x;
            image.uvRect = uv;
        }
    }
}
