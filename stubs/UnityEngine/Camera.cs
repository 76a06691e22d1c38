// Stands in for the Unity engine: Camera, whose screen/world conversions are computed; nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Looks along its forward axis. Screen points are pixels from the lower left of the camera's
    /// part of the screen, with z the distance in front of the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        private const float NearClipPlane = 0.3f;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        /// <summary>The camera rendering at the moment; nothing renders here, so none.</summary>
        public static Camera current { get { return null; } }

        public void Render() { }

        /// <summary>There are no tags here, so the main camera is the first enabled one.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled) return c;
                return null;
            }
        }

        public int pixelWidth { get { return Mathf.RoundToInt(rect.width * Screen.width); } }
        public int pixelHeight { get { return Mathf.RoundToInt(rect.height * Screen.height); } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        /// <summary>Half the view's height at one unit of distance (perspective), or half its height (orthographic).</summary>
        private float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = position.x / pixelWidth * 2f - 1f, vy = position.y / pixelHeight * 2f - 1f;
            float h = HalfHeight(position.z);
            var local = new Vector3(vx * h * aspect, vy * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (Mathf.Approximately(h, 0f)) return new Vector3(pixelWidth / 2f, pixelHeight / 2f, local.z);
            return new Vector3((local.x / (h * aspect) + 1f) / 2f * pixelWidth, (local.y / h + 1f) / 2f * pixelHeight, local.z);
        }

        /// <summary>0..1 across the camera's view, z the distance in front of it.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = WorldToScreenPoint(position);
            return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        }

        /// <summary>From the camera's position (the near plane's point when orthographic) through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            var origin = orthographic ? near : transform.position;
            return new Ray(origin, orthographic ? transform.forward : near - origin);
        }
    }
}
