/*
 * Checks that the filter picks an animation at random in proportion to its chance value, and that
 * an animation with zero chance is never chosen, with null when every chance is zero. Unity's
 * random generator is seeded, so the counts are the same on every run.
 */
using System;
using System.Linq;
using GalsaNia.Animations;
using UnityEngine;
using Xunit;
using static GalsaNia.Tests.Animations.AnimationRig;

namespace GalsaNia.Tests.Animations
{
    [Collection("UnityHost")]
    public class SimpleAutoAnimationFilterTests : IDisposable
    {
        private readonly SimpleAutoAnimationFilter _filter = new SimpleAutoAnimationFilter();

        public SimpleAutoAnimationFilterTests()
        {
            UnityHost.Reset();
            // With a fixed seed the 4000 draws below give the same count on each run, so the
            // narrow range is stable.
            UnityEngine.Random.InitState(42);
        }

        public void Dispose()
        {
            UnityHost.Reset();
        }

        [Fact]
        public void Animations_are_picked_by_their_chance()
        {
            var animations = new[] { Anim("scratch", chance: 1), Anim("yawn", chance: 3) };

            // Weights 1 and 3 make yawn win 3 draws in 4: 4000 × 3/4 = 3000, and the range allows
            // 120 either way.
            int yawns = Enumerable.Range(0, 4000).Count(i => _filter.FilterAnimations(null, animations) == animations[1]);

            Assert.InRange(yawns, 2880, 3120);
        }

        /// <summary>
        /// The first row expects the one animation with a nonzero chance every time. The second
        /// expects null because no animation has any chance.
        /// </summary>
        [Theory]
        [InlineData(0f, 2f, "yawn")]
        [InlineData(0f, 0f, null)]
        public void An_animation_without_chance_is_never_picked(float first, float second, string expected)
        {
            var animations = new[] { Anim("scratch", chance: first), Anim("yawn", chance: second) };

            for (int i = 0; i < 100; i++)
            {
                var picked = _filter.FilterAnimations(null, animations);
                Assert.Equal(expected, picked != null ? picked.Name : null);
            }
        }
    }
}
