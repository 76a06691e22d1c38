// Stands in for the Unity engine: UI layout (layout groups, LayoutElement, fitters, CanvasScaler, the canvas update registry).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    /// <summary>Elements registered for a rebuild are rebuilt, in the order of the update phases, when the canvases update.</summary>
    public class CanvasUpdateRegistry
    {
        private static readonly List<ICanvasElement> _layoutQueue = new List<ICanvasElement>();

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            if (!_layoutQueue.Contains(element)) _layoutQueue.Add(element);
        }

        /// <summary>Runs once a frame after LateUpdate, and from Canvas.ForceUpdateCanvases.</summary>
        internal static void PerformUpdate()
        {
            var queue = _layoutQueue.Where(e => e != null && !e.IsDestroyed()).ToList();
            _layoutQueue.Clear();
            foreach (var phase in new[] { CanvasUpdate.Prelayout, CanvasUpdate.Layout, CanvasUpdate.PostLayout })
                foreach (var e in queue)
                    if (!e.IsDestroyed()) Run(() => e.Rebuild(phase));
            foreach (var e in queue) Run(e.LayoutComplete);
        }

        /// <summary>An element's exception is logged, as the engine does, and the others still run.</summary>
        private static void Run(System.Action step)
        {
            try { step(); }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        internal static void Reset() { _layoutQueue.Clear(); }
    }

    /// <summary>
    /// Lays out its active child RectTransforms; the layout runs when something asks for a rebuild
    /// (LayoutRebuilder), as there is no canvas drawing here.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>The active child RectTransforms that a LayoutElement does not tell to be ignored.</summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                foreach (Transform child in transform)
                {
                    var rt = child as RectTransform;
                    if (rt == null || !rt.gameObject.activeInHierarchy) continue;
                    var element = rt.GetComponent<LayoutElement>();
                    if (element == null || !element.enabled || !element.ignoreLayout) list.Add(rt);
                }
                return list;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight { get { return 0f; } }
        public virtual float flexibleHeight { get { return 0f; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    /// <summary>
    /// Lays out the layout groups at and under a rectangle when the canvases next update: sizes
    /// are calculated children first and set parents first, horizontally and then vertically.
    /// </summary>
    public class LayoutRebuilder : ICanvasElement
    {
        private RectTransform _root;

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null) return;
            CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(new LayoutRebuilder { _root = rect });
        }

        public Transform transform { get { return _root; } }
        public bool IsDestroyed() { return _root == null; }
        public void LayoutComplete() { }
        public void GraphicUpdateComplete() { }

        public void Rebuild(CanvasUpdate executing)
        {
            if (executing != CanvasUpdate.Layout) return;
            var groups = _root.GetComponentsInChildren<LayoutGroup>().Where(g => g.enabled).ToList();
            var childrenFirst = Enumerable.Reverse(groups).ToList();
            foreach (var g in childrenFirst) g.CalculateLayoutInputHorizontal();
            foreach (var g in groups) g.SetLayoutHorizontal();
            foreach (var g in childrenFirst) g.CalculateLayoutInputVertical();
            foreach (var g in groups) g.SetLayoutVertical();
        }

        public override bool Equals(object obj) { var o = obj as LayoutRebuilder; return o != null && o._root == _root; }
        public override int GetHashCode() { return _root == null ? 0 : _root.GetHashCode(); }
    }
}
