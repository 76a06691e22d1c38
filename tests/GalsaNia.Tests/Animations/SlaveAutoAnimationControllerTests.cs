/*
 * Drives a master and a slave animation controller through stepped host frames and checks how the
 * slave follows the master. The slave starts the clip whose masterAnim property names the master's
 * current animation. It keeps its normalized time equal to the master's while synchronizing, and
 * runs at its own Animator speed otherwise. It starts nothing when the named master animation
 * doesn't match or slaving is aborted. Each test resets the shared host and rebuilds the pair in
 * the constructor.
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
    public class SlaveAutoAnimationControllerTests : IDisposable
    {
        private readonly AutoAnimationController _master;
        private readonly SlaveAutoAnimationController _slave;
        private readonly List<string> _slaveStarted = new List<string>();

        /// <summary>
        /// A hero idling on a 2 s clip, and a sword whose clip follows the idle by its
        /// "masterAnim" property; the sword's Animator runs at half speed, so it falls behind
        /// unless synchronized.
        /// </summary>
        public SlaveAutoAnimationControllerTests()
        {
            UnityHost.Reset();
            _master = Create<AutoAnimationController>("hero", Config(State("default", Anim("idle", chance: 1, id: "hero_idle"))), 2f);

            var swordIdle = Anim("sword_idle");
            swordIdle.Properties["masterAnim"] = new Property { Value = "hero_idle" };
            _slave = Create<SlaveAutoAnimationController>("sword", Config(State("default", Anim("sword_swing"), swordIdle)), 2f, 0.5f);
            // Records the name of each clip the slave starts, in order, for the assertions.
            _slave.AnimationStarted += (sender, e) => _slaveStarted.Add(e.Item.Config.Name);
        }

        public void Dispose()
        {
            UnityHost.Reset();
        }

        [Fact]
        public void The_slave_plays_the_masters_animation_in_step()
        {
            int slaveCompletions = 0;
            _slave.SetMasterController(_master);
            _slave.SlaveAnimationCompleted += (sender, e) => slaveCompletions++;

            // Two short steps let the master start its idle and the slave answer with sword_idle.
            UnityHost.Step(0.1f);
            UnityHost.Step(0.1f);
            Assert.Equal(new[] { "sword_idle" }, _slaveStarted);

            UnityHost.Step(0.5f);
            // 0.25 is 0.5 s of the 2 s clip, so only the last 0.5 s step counts toward the idle's
            // time. The slave matches it despite its half-speed Animator.
            Assert.Equal(0.25f, _master.CurrentPlaybackItem.NormalizedTime);
            Assert.Equal(0.25f, _slave.CurrentPlaybackItem.NormalizedTime);

            // The master's next idle restarts the sword's, which ends the one before.
            UnityHost.Step(1.5f);
            Assert.Equal(new[] { "sword_idle", "sword_idle" }, _slaveStarted);
            Assert.Equal(1, slaveCompletions);
        }

        [Fact]
        public void Without_sync_the_slave_keeps_its_own_pace()
        {
            _slave.SynchronizeTime = false;
            _slave.SetMasterController(_master);

            UnityHost.Step(0.1f);
            UnityHost.Step(0.1f);
            UnityHost.Step(0.5f);

            // Left to its own pace, the half-speed sword covers 0.5 s × 0.5 = 0.25 s of its 2 s
            // clip, which is 0.125.
            Assert.Equal(0.125f, _slave.CurrentPlaybackItem.NormalizedTime);
        }

        [Theory]
        [InlineData("hero_attack")]
        [InlineData(null)]
        public void A_slave_follows_only_the_named_animation_and_only_while_slaved(string syncWith)
        {
            // The null row passes an empty name and then aborts slaving. The other row names
            // hero_attack, which the hero never plays because its only clip is hero_idle. Either
            // way the slave starts nothing.
            _slave.SetMasterController(_master, syncWith ?? "");
            if (syncWith == null)
            {
                _slave.AbortAnimationSlaving();
            }

            UnityHost.Step(0.1f);
            UnityHost.Step(0.1f);

            Assert.Empty(_slaveStarted);
        }
    }
}
