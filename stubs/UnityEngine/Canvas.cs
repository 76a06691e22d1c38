// Stands in for the Unity engine: Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility; nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }

        /// <summary>No canvas above it.</summary>
        public bool isRootCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() != null) return false;
                return true;
            }
        }

        /// <summary>Runs the pending layout rebuilds now.</summary>
        public static void ForceUpdateCanvases() { UI.CanvasUpdateRegistry.PerformUpdate(); }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component { }

    public static class RectTransformUtility
    {
        /// <summary>The screen point moved onto the rectangle's plane, in its local space (cam null: an overlay canvas).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            // With no camera this stub puts the point at the rectangle's z and ignores the
            // rectangle's rotation, while Unity casts a ray along +z onto the rectangle's plane,
            // so the two differ for a rotated rectangle.
            if (cam == null) world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            else
            {
                var ray = cam.ScreenPointToRay(screenPoint);
                var normal = rect.rotation * Vector3.back;
                float denom = Vector3.Dot(ray.direction, normal);
                if (Mathf.Approximately(denom, 0f)) return false;
                float distance = Vector3.Dot(rect.position - ray.origin, normal) / denom;
                if (distance < 0f) return false;
                world = ray.GetPoint(distance);
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }
    }
}
