/*
 * Drives a controller built by AnimationRig with the UnityHost clock, recording the names raised
 * by AnimationStarted and AnimationCompleted and the AnimationResult each request hands its
 * callback. Two 0.1 s steps get the default state's idle playing, and each 1 s step carries a 1 s
 * clip past its end, so the expected name lists follow from the step sizes.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using UnityEngine;
using Xunit;
using static GalsaNia.Tests.Animations.AnimationRig;

namespace GalsaNia.Tests.Animations
{
    [Collection("UnityHost")]
    public class AutoAnimationControllerTests : IDisposable
    {
        /// <summary>
        /// Filled by the event handlers added in CreateHero; xUnit's new instance per test starts
        /// them empty.
        /// </summary>
        private readonly List<string> _started = new List<string>();
        private readonly List<string> _completed = new List<string>();

        public AutoAnimationControllerTests()
        {
            UnityHost.Reset();
        }

        public void Dispose()
        {
            UnityHost.Reset();
        }

        /// <summary>
        /// A "default" state that idles, with a "wave" to ask for and a transition to "sit".
        /// </summary>
        private AutoAnimationController CreateHero(float clipLength = 1f)
        {
            // Only idle and sit_idle carry a chance, and idle is what the tests see picked
            // whenever the default state plays on its own.
            var config = Config(
                State("default", Anim("idle", chance: 1), Anim("wave"), Anim("bow"), Anim("default_ts_sit", targetState: "sit")),
                State("sit", Anim("sit_idle", chance: 1)));
            var controller = Create<AutoAnimationController>("hero", config, clipLength);
            controller.AnimationStarted += (sender, e) => _started.Add(e.Item.Config.Name);
            controller.AnimationCompleted += (sender, e) => _completed.Add(e.Item.Config.Name);
            return controller;
        }

        [Fact]
        public void The_controller_plays_its_state_and_queues_what_is_asked()
        {
            var hero = CreateHero();
            var results = new List<AnimationResult>();

            UnityHost.Step(0.1f);
            UnityHost.Step(0.1f);
            Assert.Equal("idle", hero.CurrentPlaybackItem.Config.Name);

            // The wave takes the place of the idle picked next, and follows the current one.
            hero.PlayAnimation("wave", results.Add);
            // Idle began within the first 0.2 s, so this 1 s step carries it past its end. The
            // wave starts but has not finished, which leaves results empty.
            UnityHost.Step(1f);
            Assert.Equal(new[] { "idle", "wave" }, _started);
            Assert.Equal(new[] { "idle" }, _completed);
            Assert.Empty(results);

            // The next second finishes the wave, which answers COMPLETED, and the state picks idle
            // again.
            UnityHost.Step(1f);
            Assert.Equal(new[] { AnimationResult.COMPLETED }, results);
            Assert.Equal(new[] { "idle", "wave", "idle" }, _started);
        }

        [Fact]
        public void A_visual_state_is_reached_through_its_transition()
        {
            var hero = CreateHero();
            var changes = new List<string>();
            var results = new List<AnimationResult>();
            hero.RegisterVisualStateChangedHandler((sender, state) => changes.Add(state));
            UnityHost.Step(0.1f);
            UnityHost.Step(0.1f);

            hero.SetVisualState("sit", results.Add);
            // Asked again while it waits, the transition is not queued twice.
            hero.SetVisualState("sit", results.Add);
            // The idle ends within this step and default_ts_sit starts, and the state already
            // reads "sit". Both callbacks wait for the transition clip, which ends in the next
            // step and answers each with COMPLETED.
            UnityHost.Step(1f);
            Assert.Equal("sit", hero.CurrentStateName);
            Assert.Equal(new[] { "sit" }, changes);
            Assert.Empty(results);

            UnityHost.Step(1f);
            Assert.Equal(new[] { AnimationResult.COMPLETED, AnimationResult.COMPLETED }, results);
            Assert.Equal(new[] { "idle", "default_ts_sit", "sit_idle" }, _started);
        }

        [Fact]
        public void Immediately_drops_what_is_queued_and_ends_the_current_animation()
        {
            // With five-second clips nothing here ends on its own, so every end seen comes from an
            // immediate request.
            var hero = CreateHero(clipLength: 5f);
            var waveResults = new List<AnimationResult>();
            var stateResults = new List<AnimationResult>();
            UnityHost.Step(0.1f);
            UnityHost.Step(0.1f);

            hero.PlayAnimation("wave", waveResults.Add);
            // The true flag drops the queued wave, whose callback gets ABORTED before any step,
            // and ends the idle; the bow starts on the next step.
            hero.PlayAnimation("bow", null, true);
            Assert.Equal(new[] { AnimationResult.ABORTED }, waveResults);
            UnityHost.Step(0.1f);
            Assert.Equal(new[] { "idle", "bow" }, _started);

            // Immediate again: the state switches and COMPLETED arrives during the call, with no
            // default_ts_sit played. The ended idle and bow both raise AnimationCompleted, though
            // neither ran its 5 s.
            hero.SetVisualState("sit", stateResults.Add, true);
            Assert.Equal("sit", hero.CurrentStateName);
            Assert.Equal(new[] { AnimationResult.COMPLETED }, stateResults);
            UnityHost.Step(0.1f);
            UnityHost.Step(0.1f);
            Assert.Equal(new[] { "idle", "bow", "sit_idle" }, _started);
            Assert.Equal(new[] { "idle", "bow" }, _completed);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Unknown_names_are_answered_aborted(bool visualState)
        {
            var hero = CreateHero();
            var results = new List<AnimationResult>();

            if (visualState)
            {
                hero.SetVisualState("swim", results.Add);
            }
            else
            {
                hero.PlayAnimation("swim", results.Add);
            }

            Assert.Equal(new[] { AnimationResult.ABORTED }, results);
            Assert.Equal("default", hero.CurrentStateName);
        }

        [Fact]
        public void An_animation_without_its_clip_is_aborted_and_the_state_plays_on()
        {
            var hero = CreateHero();
            // Without a wave clip the request is aborted and the idle plays on. It is still short
            // of its 1 s end after 0.2 s, so nothing has completed.
            hero.GetComponent<SimpleAnimationResourceProvider>().clips.RemoveAll(clip => clip.name == "wave");
            var results = new List<AnimationResult>();

            hero.PlayAnimation("wave", results.Add);
            UnityHost.Step(0.1f);
            UnityHost.Step(0.1f);

            Assert.Equal(new[] { AnimationResult.ABORTED }, results);
            Assert.Equal(new[] { "idle" }, _started);
            Assert.Empty(_completed);
        }

        /// <summary>
        /// Answers loads only when released, as a provider waiting for a download does.
        /// </summary>
        private class DeferredProvider : IAnimationResourceProvider
        {
            /// <summary>
            /// Holds the callback of every load. HasAnimation and GetAnimation always report
            /// nothing, so clips arrive only through Release.
            /// </summary>
            private readonly List<AnimationLoadedCallback> _waiting = new List<AnimationLoadedCallback>();

            public bool HasAnimation(AutoAnimationAnimConfig animation)
            {
                return false;
            }

            public AnimationClip GetAnimation(AutoAnimationAnimConfig animation)
            {
                return null;
            }

            public void LoadAnimationAsync(AutoAnimationAnimConfig animation, AnimationLoadedCallback onComplete)
            {
                _waiting.Add(onComplete);
            }

            /// <summary>
            /// Answers each waiting callback in order with a new 1 s clip named "loaded", then
            /// empties the list, so a second Release answers none.
            /// </summary>
            public void Release()
            {
                foreach (var callback in _waiting)
                {
                    callback(Clip("loaded", 1f));
                }
                _waiting.Clear();
            }
        }

        [Fact]
        public void A_queued_animation_waits_for_its_clip()
        {
            var hero = CreateHero();
            var provider = new DeferredProvider();
            // Re-initializing with the same player swaps in the deferred provider; the handlers
            // from CreateHero stay attached, as the later "wave" in _started shows.
            hero.Initialize(hero.Player, provider, new SimpleAutoAnimationFilter());

            AutoAnimationPlaybackItem preload = hero.GetAnimation("wave");
            hero.PlayAnimation("wave");
            UnityHost.Step(0.1f);
            UnityHost.Step(0.1f);
            Assert.Equal(AutoAnimationPlaybackState.Loading, preload.State);
            // Nothing has started, not even the state's idle, while every load waits on the
            // deferred provider.
            Assert.Empty(_started);

            provider.Release();
            // Release moves the item to Waiting during the call. It starts on the next step and is
            // reported by its config name, not by the clip's "loaded".
            Assert.Equal(AutoAnimationPlaybackState.Waiting, preload.State);
            UnityHost.Step(0.1f);
            Assert.Equal(new[] { "wave" }, _started);
        }
    }
}
