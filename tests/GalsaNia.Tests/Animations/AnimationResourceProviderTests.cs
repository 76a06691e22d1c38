/*
 * Runs the same checks against both kinds of animation resource provider, once for each value of
 * the asset flag: the component on a GameObject, and the asset object built with new. A found clip
 * and a missing one are both answered through the load callback before LoadAnimationAsync returns,
 * since no test advances the host.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Animations;
using UnityEngine;
using Xunit;
using static GalsaNia.Tests.Animations.AnimationRig;

namespace GalsaNia.Tests.Animations
{
    /// <summary>
    /// Tests in the "UnityHost" collection never run in parallel, and xUnit makes a new instance
    /// per test, so the host is reset before and after each one.
    /// </summary>
    [Collection("UnityHost")]
    public class AnimationResourceProviderTests : IDisposable
    {
        public AnimationResourceProviderTests()
        {
            UnityHost.Reset();
        }

        public void Dispose()
        {
            UnityHost.Reset();
        }

        /// <summary>
        /// The component provider of a prefab, or the asset one.
        /// </summary>
        private static IAnimationResourceProvider CreateProvider(bool asset, params AnimationClip[] clips)
        {
            if (asset)
            {
                var provider = new SOAnimationResourceProvider();
                provider.clips.AddRange(clips);
                return provider;
            }
            var component = new GameObject("hero").AddComponent<SimpleAnimationResourceProvider>();
            component.clips.AddRange(clips);
            return component;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_provider_loads_the_first_clip_of_the_configs_name(bool asset)
        {
            var run = Clip("run", 1f);
            // The null entry and the second, 2-second "run" show that nulls and other names are
            // skipped and that the earliest match wins.
            var provider = CreateProvider(asset, null, Clip("walk", 1f), run, Clip("run", 2f));
            var loaded = new List<AnimationClip>();

            provider.LoadAnimationAsync(Anim("run"), loaded.Add);

            Assert.Single(loaded);
            Assert.Same(run, loaded[0]);
            Assert.True(provider.HasAnimation(Anim("run")));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_missing_clip_is_answered_with_null_at_once(bool asset)
        {
            var provider = CreateProvider(asset, null, Clip("walk", 1f));
            var loaded = new List<AnimationClip>();

            provider.LoadAnimationAsync(Anim("run"), loaded.Add);

            Assert.Equal(new AnimationClip[] { null }, loaded);
            Assert.False(provider.HasAnimation(Anim("run")));
            Assert.Null(provider.GetAnimation(Anim("run")));
        }
    }
}
