/*
 * Reports a hit on its own GameObject whenever the pointer falls inside its RectTransform's rect.
 * The rect is shifted by the transform's position before the test, and no other objects are
 * tested.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
class RTRaycaster : BaseRaycaster
{
    /// <summary>
    /// Event camera
    /// </summary>
    public Camera EventCamera;

    /// <summary>
    /// Transform
    /// </summary>
    RectTransform _transform;

    /// <summary>
    /// General start 
    /// </summary>
    protected override void Start()
    {
        base.Start();
        _transform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Raycasting
    /// </summary>
    /// <param name="eventData">Event data</param>
    /// <param name="resultAppendList">Result list</param>
    public override void Raycast(PointerEventData eventData, List<UnityEngine.EventSystems.RaycastResult> resultAppendList)
    {
        var rect = _transform.rect;
        // The rect is relative to the pivot, so adding the position places it where it can be
        // compared with the pointer position.
        rect.position += (UnityEngine.Vector2)_transform.position;
        if (rect.Contains(eventData.position))
        {
            resultAppendList.Add(new UnityEngine.EventSystems.RaycastResult { gameObject = this.gameObject, module = this });
        }
    }

    /// <summary>
    /// Eventcam
    /// </summary>
    public override Camera eventCamera
    {
        get
        {
            return EventCamera;
        }
    }
}
