// Stands in for TextMesh Pro: TMP_TextUtilities, finding which link of a text lies under a screen point.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        /// <summary>
        /// The index in textInfo.linkInfo of the link with a character under the screen position, or
        /// -1. camera is null for a text on an overlay canvas.
        /// </summary>
        public static int FindIntersectingLink(TextMeshProUGUI text, Vector3 position, Camera camera)
        {
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(text.rectTransform, position, camera, out local))
            {
                return -1;
            }
            var info = text.textInfo;
            for (int i = 0; i < info.linkCount; i++)
            {
                var link = info.linkInfo[i];
                for (int c = link.linkTextfirstCharacterIndex; c < link.linkTextfirstCharacterIndex + link.linkTextLength; c++)
                {
                    var box = info.characterInfo[c];
                    if (local.x >= box.bottomLeft.x && local.x <= box.topRight.x && local.y >= box.bottomLeft.y && local.y <= box.topRight.y)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
    }
}
