/*
 * Zooms a camera from the mouse wheel and from a two-finger pinch, checked every frame in Update.
 * Both inputs go to ZoomCamera, which changes the orthographic size or the field of view,
 * depending on the camera mode, and clamps the result. Any object in ZoomBlockingObjects that is
 * active in the hierarchy suspends both inputs. Awake sets the starting orthographic size and
 * rescales the field-of-view limits for the screen aspect before any zoom happens.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraComponent : MonoBehaviour
{
    /// <summary>
    /// Negative, so a positive scroll-axis value shrinks the size or field of view and zooms in,
    /// which matches the sign a pinch-out produces.
    /// </summary>
    private const float MouseWheelModificator = -100f;

    public Camera mainCamera;
    public float orthoZoomSpeed;
    public float perspectiveZoomSpeed;
    public float MinOrthographicSize = 8f;
    public float MaxOrthographicSize = 20f;
    public float MinFieldOfView = 25f;
    public float MaxFieldOfView = 50f;
    public bool ignoreZoomResctriction;

    public List<GameObject> ZoomBlockingObjects;

    void Awake()
    {
        if (mainCamera.orthographic)
            mainCamera.orthographicSize = MinOrthographicSize;

        // Aspects within 0.05 of 4:3 keep the limits. Otherwise both limits are scaled by 4:3
        // divided by the aspect; for example, 16:9 (about 1.778) gives 0.75, which turns 25..50
        // into 18.75..37.5.
        if (Mathf.Abs(mainCamera.aspect - 1.3333334f) > 0.05)
        {
            var multiplier = 1.3333333f / mainCamera.aspect;
            MinFieldOfView *= multiplier;
            MaxFieldOfView *= multiplier;
        }
    }

    void Update()
    {
        UpdateCamera();
    }

    void UpdateCamera()
    {
        if (ZoomBlockingObjects.Count == 0 || !ZoomBlockingObjects.Any(g => g.activeInHierarchy))
            ZoomCamera(Input.GetAxis("Mouse ScrollWheel") * MouseWheelModificator);

        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);

            if (Input.touchCount == 2)
            {
                // camera control via pinch
                if (ZoomBlockingObjects.Count == 0 || !ZoomBlockingObjects.Any(g => g.activeInHierarchy))
                {
                    var touchOne = Input.GetTouch(1);

                    var touchTwoPreviousPosition = touch.position - touch.deltaPosition;
                    var touchOnePreviousPosition = touchOne.position - touchOne.deltaPosition;

                    var previousMagnitude = (touchTwoPreviousPosition - touchOnePreviousPosition).magnitude;
                    var currentMagnitude = (touch.position - touchOne.position).magnitude;

                    // Positive when the fingers move together, which zooms out, and negative when
                    // they spread apart.
                    var deltaMagnitudeDiff = previousMagnitude - currentMagnitude;

                    ZoomCamera(deltaMagnitudeDiff);
                }
            }
        }
    }

    private void ZoomCamera(float deltaMagnitudeDiff)
    {
        if (mainCamera.orthographic)
        {
            mainCamera.orthographicSize += deltaMagnitudeDiff*orthoZoomSpeed;
            // Only the orthographic limits can be switched off; the field of view is always
            // clamped.
            if (!ignoreZoomResctriction)
            {
                mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize, MinOrthographicSize,
                    MaxOrthographicSize);
            }
        }
        else
        {
            var fov = mainCamera.fieldOfView;
            fov += deltaMagnitudeDiff*perspectiveZoomSpeed;

            mainCamera.fieldOfView = Mathf.Clamp(fov, MinFieldOfView, MaxFieldOfView);
            mainCamera.fieldOfView = Mathf.Clamp(mainCamera.fieldOfView, 0.1f, 179.9f); // the interval value is 0.1f - 179.9f
        }
    }

    public float Zoom
    {
        // Ratio of the widest allowed field of view to the current one, for example 50 / 25 = 2.
        get { return MaxFieldOfView / mainCamera.fieldOfView; }
    }
}
