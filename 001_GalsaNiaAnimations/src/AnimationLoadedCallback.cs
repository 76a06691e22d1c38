using UnityEngine;

namespace GalsaNia.Animations
{
    /// <summary>
    /// Receives a loaded clip; null when the provider has none of that name.
    /// </summary>
    public delegate void AnimationLoadedCallback(AnimationClip clip);
}
