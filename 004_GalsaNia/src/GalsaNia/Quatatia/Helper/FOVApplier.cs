/*
 * Sets a camera's field of view from the local x position of a marker transform, also in edit mode
 * because of ExecuteInEditMode.
 */
namespace GalsaNia.Quatatia.Helper
{
    #region using

    using System;
    using System.Linq;
    using UnityEngine;

    #endregion

    [ExecuteInEditMode]
    public class FOVApplier : MonoBehaviour
    {
        public Transform FOVValue;

        public Camera Camera;

        private void Awake()
        {
            if (Camera == null)
                Camera = gameObject.GetComponent<Camera>();

            // The marker is found by the name FOV_Value among all descendants of this object's
            // grandparent.
            if (FOVValue == null)
                FOVValue = transform.parent.parent.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.gameObject.name == "FOV_Value");
        }

        public void ApplyNow()
        {
            if (Camera == null)
            {
                Debug.Log("No camera applied");
                return;
            }

            if (FOVValue == null)
            {
                Debug.Log("No FOVValue transform found");
                return;
            }

            // An x of zero leaves the field of view unchanged; otherwise x is scaled by 100 and
            // made positive, so x of -0.6 gives 60.
            if (FOVValue.localPosition.x != 0)
            {
                Camera.fieldOfView = Math.Abs(FOVValue.localPosition.x * 100);
                Debug.Log("Applied");
            }
        }
    }
}
