/*
 * A drop target that accepts dragged items whose DragSource is of type T. It registers itself with
 * the DropManager on the same GameObject, and that manager calls CheckDrop, Drop, PointerEntered,
 * PointerExited, DragStarted and DragStopped. Two optional highlight objects show that a drag has
 * started or that an accepted item is hovering, and an optional image is hidden while an accepted
 * item hovers. Subclasses narrow acceptance through MayDrop and change behaviour through the
 * Internal hooks.
 */
using GalsaNia.Quatatia.Input.DragDrop;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Scripts.UI
{
    [RequireComponent(typeof(DropManager))]
    public class DropHandler<T> : MonoBehaviour, IDropHandler
    {
        /// <summary>
        /// Name of the method that SendMessageUpwards calls with the dropped object, on this
        /// GameObject and its parents.
        /// </summary>
        public string Action;

        /// <summary>
        /// Image hidden while an accepted item hovers over the target and shown again on exit or
        /// drop.
        /// </summary>
        public Image HideImageOnDrag;

        /// <summary>
        /// Shown while an accepted item hovers over this target.
        /// </summary>
        public Transform DragDropHighlighting = null;
        /// <summary>
        /// Shown from drag start to drag end when this target can accept the dragged item.
        /// </summary>
        public Transform DragStartedHighlighting = null;

        /// <summary>
        /// Starts with both highlights hidden and the image shown, then registers with the
        /// DropManager that RequireComponent guarantees.
        /// </summary>
        private void Awake()
        {
            if (DragDropHighlighting != null)
                DragDropHighlighting.gameObject.SetActive(false);

            if (DragStartedHighlighting != null)
                DragStartedHighlighting.gameObject.SetActive(false);

            if (HideImageOnDrag != null)
                HideImageOnDrag.enabled = true;

            gameObject.GetComponent<DropManager>().RegisterDropHandler(this);
        }

        /// <summary>
        /// Hides the highlights again when the object is re-enabled, so none are left on from a
        /// drag that ended while it was inactive.
        /// </summary>
        private void OnEnable()
        {
            if (DragDropHighlighting != null)
                DragDropHighlighting.gameObject.SetActive(false);

            if (DragStartedHighlighting != null)
                DragStartedHighlighting.gameObject.SetActive(false);
        }

        protected virtual void InternalDrop(T droppedObject)
        {
            if (Action != null)
                SendMessageUpwards(Action, droppedObject);
        }

        /// <summary>
        /// A null dropped object shows no highlight, and the image stays visible.
        /// </summary>
        protected virtual void InternalPointerEnter(PointerEventData eventData, T droppedObject)
        {
            if (droppedObject != null)
            {
                if (DragDropHighlighting != null)
                    DragDropHighlighting.gameObject.SetActive(true);

                if (HideImageOnDrag != null)
                    HideImageOnDrag.enabled = false;
            }
        }

        /// <summary>
        /// Accepts everything by default; subclasses override it to reject some items of type T.
        /// </summary>
        protected virtual bool MayDrop(T droppedObject)
        {
            return true;
        }

        protected virtual void InternalPointerExit(PointerEventData eventData)
        {
            if (DragDropHighlighting != null)
                DragDropHighlighting.gameObject.SetActive(false);

            if (HideImageOnDrag != null)
                HideImageOnDrag.enabled = true;
        }

        /// <summary>
        /// Accepts only when a drag is in progress, its source is a T and MayDrop agrees. These are
        /// the conditions that make the casts in Drop and PointerEntered succeed.
        /// </summary>
        public bool CheckDrop()
        {
            if (DragDropManager.ItemBeingDragged != null && DragDropManager.ItemBeingDragged.DragSource is T)
                if (MayDrop((T)DragDropManager.ItemBeingDragged.DragSource))
                {
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Assumes CheckDrop has just returned true, as DropManager ensures. Otherwise the cast or
        /// the null ItemBeingDragged throws.
        /// </summary>
        public void Drop()
        {
            InternalDrop((T)DragDropManager.ItemBeingDragged.DragSource);

            // Make sure we commit the transition
            if (DragDropHighlighting != null)
                DragDropHighlighting.gameObject.SetActive(false);

            // Make sure to unhide our dragged object
            if (HideImageOnDrag != null)
                HideImageOnDrag.enabled = true;
        }

        /// <summary>
        /// Same precondition as Drop: DropManager calls this only after CheckDrop succeeds.
        /// </summary>
        public void PointerEntered(PointerEventData eventData)
        {
            InternalPointerEnter(eventData, (T)DragDropManager.ItemBeingDragged.DragSource);
        }

        public void PointerExited(PointerEventData eventData)
        {
            InternalPointerExit(eventData);
        }


        /// <summary>
        /// Without a DragStartedHighlighting there is nothing to show, so the acceptance check is
        /// skipped.
        /// </summary>
        public void DragStarted()
        {

            if (DragStartedHighlighting != null)
            {
                // Only indicate drop if the current object can handle it
                if (!CheckDrop())
                {
                    return;
                }

                DragStartedHighlighting.gameObject.SetActive(true);
            }
        }

        public void DragStopped()
        {
            if (DragStartedHighlighting != null)
                DragStartedHighlighting.gameObject.SetActive(false);
        }
    }
}
