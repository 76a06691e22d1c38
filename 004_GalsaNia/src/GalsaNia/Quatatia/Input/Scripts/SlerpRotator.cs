/*
 * Eases the object's rotation about the world up axis toward an angle in degrees. Each Update
 * slerps 10% of the remaining way toward the stored angle, so the turn slows as it closes in and
 * its speed depends on frame rate.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Input.Scripts
{
    public class SlerpRotator : MonoBehaviour
    {
        private Quaternion _rotationTarget;        
        private float _rotation;

        public float StartRotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public float Rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                // Snaps the transform to the angle stored before this assignment, then stores the
                // new value, which Update then eases toward.
                Quaternion rotation = Quaternion.AngleAxis(_rotation, Vector3.up);
                transform.rotation = rotation;
                _rotation = value;
            }
        }

        void Update()
        {
            Rotate();
        }

        private void Rotate()
        {
            _rotationTarget = Quaternion.AngleAxis(_rotation, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, _rotationTarget, 0.1f);
        }

        public void Remove() {
            // Destroys only this component, not its GameObject.
            GameObject.Destroy(this);
        }
    }
}
