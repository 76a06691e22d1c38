/*
 * The two axes along which a swipe can run.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
    public enum SwipeDirection
    {
        Horizontal, Vertical
    }
}
