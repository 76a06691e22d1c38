using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;    

namespace Alvario.Modules.CrossPromotion
{
    /// <summary>
    /// This component applies to any Text object to make it recognize "<link>"" tags and be susceptible to mouse events.
    /// </summary>
    public class TextHelper : MonoBehaviour, IPointerClickHandler
    {
        //Reference to the Canvas
        private Canvas m_Canvas;
        //The TMP component to be indexed for mouse events
        public TextMeshProUGUI M_TextMeshPro { get { return GetComponent<TextMeshProUGUI>(); } }

        Camera m_Camera;
        TMP_LinkInfo linkInfo;

        private void Awake()
        {
            m_Canvas = GetComponentInParent<Canvas>();
            // Overlay canvases need a null camera for hit-testing; the other render modes use the
            // canvas camera.
            if (m_Canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                m_Camera = null;
            else
                m_Camera = m_Canvas.worldCamera;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The link ID is the href written by the news converter, and it is opened as a URL
            // directly.
            int index = TMP_TextUtilities.FindIntersectingLink(M_TextMeshPro, Input.mousePosition, m_Camera);

            if (index != -1)
            {
                linkInfo = M_TextMeshPro.textInfo.linkInfo[index];
                Application.OpenURL(linkInfo.GetLinkID());
            }
        }
    }
}
