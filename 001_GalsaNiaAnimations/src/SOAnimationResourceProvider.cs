/*
 * Serves animation clips from a list kept in a ScriptableObject asset, matching a config's Name
 * against each clip's name and skipping null entries. LoadAnimationAsync looks the clip up and
 * calls the callback immediately, passing null when no clip matches.
 */
using UnityEngine;
using GalsaNia.Animations.Config;
using System.Collections.Generic;

namespace GalsaNia.Animations
{
    public class SOAnimationResourceProvider : ScriptableObject, IAnimationResourceProvider
    {
        public List<AnimationClip> clips = new List<AnimationClip>();  
		public string Guid;

        public bool HasAnimation(AutoAnimationAnimConfig animation)
        {
            return clips.Exists(clip => clip != null && clip.name == animation.Name);
        }

        public AnimationClip GetAnimation(AutoAnimationAnimConfig animation)
        {
            // With several clips of the same name, List.Find returns the first.
            return clips.Find(anim => anim != null && anim.name == animation.Name);
        }

        public void LoadAnimationAsync(AutoAnimationAnimConfig animation, AnimationLoadedCallback onComplete)
        {
            AnimationClip clip = GetAnimation(animation);
            onComplete(clip);
        }
    }
}
