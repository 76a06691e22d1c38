using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalsaNia.Tests.Game
{
    /// <summary>
    /// A drag as Unity's EventSystem delivers it: begin and drag to the dragged view's handlers,
    /// at release the enter and drop to the view under the pointer (the drop to the nearest one
    /// up its parents that takes drops), then the end to the dragged view.
    /// </summary>
    public static class Drag
    {
        /// <summary>Drags the view onto the target view.</summary>
        public static void Onto(Component from, Component target)
        {
            Run(from.gameObject, target.gameObject, Vector2.zero);
        }

        /// <summary>
        /// Drags the view (an inventory slot, or the park's DPad) to the park's point, once the camera
        /// rests; the mouse position follows the pointer there, as Unity's does.
        /// </summary>
        public static void ToPark(Component from, Vector3 point)
        {
            World.Ground.Rest();
            UnityHost.Mouse(Camera.main.WorldToScreenPoint(point));
            UnityHost.Step();
            Run(from.gameObject, GameObject.Find("DPad"), Camera.main.WorldToScreenPoint(point));
        }

        private static void Run(GameObject from, GameObject target, Vector2 position)
        {
            var data = new PointerEventData(EventSystem.current) { position = position, dragging = true, pointerEnter = target };
            Send<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
            Send<IDragHandler>(from, h => h.OnDrag(data));
            for (var t = target.transform; t != null; t = t.parent)
            {
                Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
            }
            for (var t = target.transform; t != null; t = t.parent)
            {
                if (Send<IDropHandler>(t.gameObject, h => h.OnDrop(data)))
                {
                    break;
                }
            }
            Send<IEndDragHandler>(from, h => h.OnEndDrag(data));
        }

        private static bool Send<T>(GameObject target, Action<T> call)
        {
            var handlers = target.GetComponentsInChildren<T>().Where(h => ((Component)(object)h).gameObject == target
                && (!(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled)).ToList();
            handlers.ForEach(call);
            return handlers.Any();
        }
    }
}
