using UnityEngine;

/// <summary>
/// UI element that follows a point of the world: after each frame's updates it moves its
/// RectTransform to the canvas position of GetWorldPosition plus GetScreenSpaceOffset, scales
/// itself to Scale while _doScale is set, and then, while DoKeepInBounds is set, lets KeepInBounds
/// correct the position.
/// Canvas positions count from the lower left corner of RootCanvasRect.
/// </summary>
public abstract class MoveToGameObject : MonoBehaviour
{
    /// <summary>
    /// Canvas the element is placed on; without one the screen is used.
    /// </summary>
    public RectTransform RootCanvasRect;

    /// <summary>
    /// Fixed offset in canvas units, added by the default GetScreenSpaceOffset.
    /// </summary>
    public int ManualOffsetX;
    public int ManualOffsetY;

    protected CameraComponent _camera;

    /// <summary>
    /// While set, the element takes Scale as its local scale each frame.
    /// </summary>
    protected bool _doScale = true;

    /// <summary>
    /// While set, KeepInBounds runs after each placement.
    /// </summary>
    public bool DoKeepInBounds = true;

    /// <summary>
    /// Looks up the camera, then runs OnAwake; subclasses with their own Awake call this first.
    /// </summary>
    public void Awake()
    {
        _camera = FindObjectOfType<CameraComponent>();
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    /// <summary>
    /// Scale of the element; the camera zoom unless a subclass says otherwise.
    /// </summary>
    protected virtual float Scale
    {
        get { return _camera != null ? _camera.Zoom : 1f; }
    }

    /// <summary>
    /// World point the element follows.
    /// </summary>
    protected abstract Vector3 GetWorldPosition();

    /// <summary>
    /// Canvas offset from the followed point; the manual offset grown with Scale by default.
    /// </summary>
    protected virtual Vector2 GetScreenSpaceOffset()
    {
        return new Vector2(ManualOffsetX * Scale, ManualOffsetY * Scale);
    }

    /// <summary>
    /// Runs after the element has been placed, so a subclass can pull it back onto the canvas.
    /// </summary>
    protected virtual void KeepInBounds()
    {
    }

    protected virtual void LateUpdate()
    {
        UpdatePosition();
    }

    /// <summary>
    /// Places the element over its world point now.
    /// </summary>
    public void UpdatePosition()
    {
        var camera = _camera != null && _camera.mainCamera != null ? _camera.mainCamera : Camera.main;
        if (camera == null)
        {
            return;
        }

        Vector2 position;
        Vector3 viewport = camera.WorldToViewportPoint(GetWorldPosition());
        if (RootCanvasRect != null)
        {
            position = new Vector2(viewport.x * RootCanvasRect.rect.width, viewport.y * RootCanvasRect.rect.height);
        }
        else
        {
            position = new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
        }
        position += GetScreenSpaceOffset();

        var rectTransform = transform as RectTransform;
        if (rectTransform != null)
        {
            rectTransform.anchoredPosition = position;
        }
        else
        {
            transform.localPosition = new Vector3(position.x, position.y, 0);
        }

        if (_doScale)
        {
            float scale = Scale;
            transform.localScale = new Vector3(scale, scale, 1f);
        }

        if (DoKeepInBounds)
        {
            KeepInBounds();
        }
    }
}
