using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// Converts scene positions into the space of a UI canvas, so effects can fly from a park
    /// object to a widget of that canvas (widgets give their transform position as target).
    /// </summary>
    public static class WorldGUIUtils
    {
        /// <summary>
        /// The world position as seen by the main camera. On an overlay canvas (or when the
        /// canvas named canvasName is not found) that screen point is the UI position; on a canvas
        /// drawn by its own camera it is carried onto the canvas plane of that camera. The in-game
        /// canvas is meant when none is named.
        /// </summary>
        public static Vector2 World2UIPosition(Vector3 worldPosition, string canvasName = "UI_Ingame")
        {
            Camera sceneCamera = Camera.main;
            if (sceneCamera == null)
                return worldPosition;

            Vector3 screenPoint = sceneCamera.WorldToScreenPoint(worldPosition);

            GameObject canvasObject = GameObject.Find(canvasName);
            Canvas canvas = canvasObject != null ? canvasObject.GetComponent<Canvas>() : null;
            if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay || canvas.worldCamera == null)
                return screenPoint;

            Camera uiCamera = canvas.worldCamera;
            float depth = uiCamera.WorldToScreenPoint(canvas.transform.position).z;
            return uiCamera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
        }
    }
}
