using GalsaNia.Animations.Config;
using UnityEngine;

namespace GalsaNia.Animations
{
    /// <summary>
    /// Hands out the clips of an animated object by the animation config's Name.
    /// </summary>
    public interface IAnimationResourceProvider
    {
        bool HasAnimation(AutoAnimationAnimConfig animation);

        /// <summary>
        /// The clip if it is at hand, else null.
        /// </summary>
        AnimationClip GetAnimation(AutoAnimationAnimConfig animation);

        /// <summary>
        /// Calls onComplete with the clip once it is there, which may be at once.
        /// </summary>
        void LoadAnimationAsync(AutoAnimationAnimConfig animation, AnimationLoadedCallback onComplete);
    }
}
