/*
 * Holds a serialized Vector2 direction and has no behaviour of its own.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Input.Scripts
{
    public class MoveArrow : MonoBehaviour
    {
        public Vector2 Direction;
    }
}
