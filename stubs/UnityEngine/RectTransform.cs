// Stands in for the Unity engine: RectTransform, a UI rectangle placed by anchors, pivot and size.
namespace UnityEngine
{
    /// <summary>
    /// The rectangle's size is the parent's size times the anchors' span plus sizeDelta (a root
    /// canvas fills the screen). anchoredPosition is the pivot's position from the anchors' reference
    /// point, kept in localPosition.
    /// </summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        protected internal RectTransform() { }

        private Vector2 ParentSize
        {
            get
            {
                var p = parent as RectTransform;
                return p == null ? Vector2.zero : p.rect.size;
            }
        }

        private bool IsRootCanvas
        {
            get { var c = gameObject == null ? null : gameObject.GetComponent<Canvas>(); return c != null && c.isRootCanvas; }
        }

        /// <summary>The anchors' reference point for the pivot in the parent's space.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                var p = parent as RectTransform;
                if (p == null) return Vector2.zero;
                var pr = p.rect;
                return new Vector2(pr.x + pr.width * Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x),
                    pr.y + pr.height * Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference; return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { var r = AnchorReference; localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }

        public Vector2 anchorMin { get { return _anchorMin; } set { var a = anchoredPosition; _anchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { var a = anchoredPosition; _anchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return _pivot; } set { var a = anchoredPosition; _pivot = value; anchoredPosition = a; } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

        public Rect rect
        {
            get
            {
                Vector2 size;
                if (IsRootCanvas) size = new Vector2(Screen.width, Screen.height);
                else
                {
                    var ps = ParentSize;
                    size = new Vector2(ps.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x, ps.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
                }
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Lower left, upper left, upper right, lower right, in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            float x0 = r.x, y0 = r.y, x1 = r.x + r.width, y1 = r.y + r.height;
            fourCornersArray[0] = TransformPoint(new Vector3(x0, y0, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(x0, y1, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(x1, y1, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(x1, y0, 0f));
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            var sd = _sizeDelta;
            sd[i] = size - ParentSize[i] * (_anchorMax[i] - _anchorMin[i]);
            _sizeDelta = sd;
        }
    }
}
