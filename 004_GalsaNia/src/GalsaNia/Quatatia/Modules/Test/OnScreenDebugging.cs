/*
 * Draws DebugText as a GUI label at the screen position of this GameObject. It uses the camera
 * chosen on enable according to the object's layer.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Test
{
    public class OnScreenDebugging : MonoBehaviour
    {
        Camera _myCam;
        public string DebugText = "Debug";

        public void OnEnable()
        {
            if (gameObject.layer == LayerMask.NameToLayer("UI"))
            {
                // Objects on the UI layer are projected through the camera on the GameObject named
                // "UICamera"; all others use the main camera.
                _myCam = GameObject.Find("UICamera").GetComponent<Camera>();
            }
            else
            {
                _myCam = Camera.main;
            }
        }

        public void OnGUI()
        {
            Vector2 screenPos = _myCam.WorldToScreenPoint(gameObject.transform.position);

            Vector2 size = GUI.skin.label.CalcSize(new GUIContent(DebugText));

            // Flips y because projected screen points count from the bottom edge, while GUI
            // rectangles count from the top.
            GUI.Label(new Rect(screenPos.x , Screen.height - screenPos.y , size.x, size.y), DebugText);

        }
    }
}
