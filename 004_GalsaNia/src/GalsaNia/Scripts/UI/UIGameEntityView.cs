/*
 * Shows a GameObject inside this RawImage by copying the assigned Camera's target texture into the
 * image and aiming that camera at the object. Setting GameObject to a new value refreshes both the
 * texture and the camera. Setting GameEntity takes the prefab instance from a MeshRenderModule
 * renderer and passes it through that same setter. Camera has to be assigned before the object for
 * that refresh to work; otherwise UpdateCamAndTexture must be called afterwards.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;

using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Scripts.UI
{
    [RequireComponent(typeof(RawImage))]
    public class UIGameEntityView : MonoBehaviour
    {
        public Camera Camera;

        private GameObject _gameObject;

        private GameEntity _gameEntity;

        public Vector3 OffsetLookAt = new Vector3(0f, 0f, 0f);

        public Vector3 OffsetCamera = new Vector3(0f, 0.6f, -1.8f);

        public GameObject GameObject
        {
            get
            {
                return _gameObject;
            }
            set
            {
                if (_gameObject != value)
                {
                    _gameObject = value;
                    UpdateTexture();
                    UpdateCamera();
                }
            }
        }

        public void UpdateCamAndTexture()
        {
            UpdateTexture();
            UpdateCamera();
        }

        private void UpdateTexture()
        {
            if (Camera != null)
            {
                GetComponent<RawImage>().texture = Camera.targetTexture;
            }
        }

        public GameEntity GameEntity
        {
            set
            {
                if (_gameEntity != value)
                {
                    _gameEntity = value;
                    // A renderer of any other kind leaves GameObject unchanged.
                    if (_gameEntity.Renderer is MeshRenderModule)
                    {
                        GameObject = ((MeshRenderModule)_gameEntity.Renderer).PrefabInstance;
                    }
                }
            }
        }

        public void UpdateCamera()
        {
            if (_gameObject != null && Camera != null)
            {
                BoxCollider component = _gameObject.GetComponent<BoxCollider>();
                // The look-at point sits 0.7 of the collider's height along the object's up axis,
                // plus OffsetLookAt. For example, a height of 2 with a zero offset gives 1.4 units
                // above the pivot. Without a BoxCollider, only the offset is used.
                Vector3 vector = _gameObject.transform.position + ((component != null) ? (_gameObject.transform.up * component.bounds.size.y * 0.7f + OffsetLookAt) : OffsetLookAt);
                Vector3 vector2 = vector + OffsetCamera;
                // The camera is moved and re-aimed only when its target position has changed.
                if (Camera.transform.position != vector2)
                {
                    Camera.transform.position = vector2;
                    Camera.transform.LookAt(vector);
                }
            }
        }
    }
}
