/*
 * Composes configs from names, with Anim going into State and State into Config, and builds a
 * controller from one. The provider's clips are derived from the config, so each animation in
 * every state has a clip of its name, all of the same length.
 */
using System.Globalization;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using UnityEngine;

namespace GalsaNia.Tests.Animations
{
    /// <summary>
    /// Builds configs, and animated objects as a prefab has them: an optional Animator, a
    /// SimpleMecanimAnimationPlayer, a SimpleAnimationResourceProvider holding a clip for each
    /// animation, and the controller, initialized with the SimpleAutoAnimationFilter.
    /// </summary>
    internal static class AnimationRig
    {
        /// <summary>
        /// A chance of zero or less leaves Properties without a "chance" entry. A positive one is
        /// stored as a float property written in the invariant culture, so 0.5 becomes "0.5" under
        /// any system culture.
        /// </summary>
        public static AutoAnimationAnimConfig Anim(string name, float chance = 0, string targetState = "", string id = "")
        {
            var anim = new AutoAnimationAnimConfig { Name = name, TargetSate = targetState, Id = id };
            if (chance > 0)
            {
                anim.Properties["chance"] = new Property { Value = chance.ToString(CultureInfo.InvariantCulture), Type = "float" };
            }
            return anim;
        }

        public static AutoAnimationStateConfig State(string name, params AutoAnimationAnimConfig[] animations)
        {
            return new AutoAnimationStateConfig { Name = name, Animations = animations.ToList() };
        }

        public static AutoAnimationConfig Config(params AutoAnimationStateConfig[] states)
        {
            return new AutoAnimationConfig { States = states.ToList() };
        }

        public static AnimationClip Clip(string name, float length)
        {
            return new AnimationClip { name = name, length = length, frameRate = 30 };
        }

        public static T Create<T>(string objectName, AutoAnimationConfig config, float clipLength, float animatorSpeed = 1f)
            where T : AutoAnimationController
        {
            var go = new GameObject(objectName);
            // The Animator is added only for a speed other than 1, so at the default speed the
            // object has no Animator.
            if (animatorSpeed != 1f)
            {
                go.AddComponent<Animator>().speed = animatorSpeed;
            }
            var player = go.AddComponent<SimpleMecanimAnimationPlayer>();
            var provider = go.AddComponent<SimpleAnimationResourceProvider>();
            // Clips follow the states and their animations in order, one per animation config, so
            // a name used in two states gets two clips.
            foreach (var anim in config.States.SelectMany(state => state.Animations))
            {
                provider.clips.Add(Clip(anim.Name, clipLength));
            }
            var controller = go.AddComponent<T>();
            controller.configs.Add(config);
            controller.Initialize(player, provider, new SimpleAutoAnimationFilter());
            return controller;
        }
    }
}
