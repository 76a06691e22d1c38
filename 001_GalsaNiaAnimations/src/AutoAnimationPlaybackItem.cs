using System;
using GalsaNia.Animations.Config;
using UnityEngine;

namespace GalsaNia.Animations
{
    /// <summary>
    /// One playing of an animation config: created Loading by a controller, Waiting once its clip
    /// has arrived (even a null clip, which the player aborts), then Playing, and finally Completed
    /// or Aborted. Once ended, further calls do nothing.
    /// </summary>
    public class AutoAnimationPlaybackItem
    {
        /// <summary>
        /// Raised by Start; for the controller that made the item.
        /// </summary>
        internal event Action<AutoAnimationPlaybackItem> Started;

        /// <summary>
        /// Raised once, by Complete or Abort.
        /// </summary>
        internal event Action<AutoAnimationPlaybackItem> Ended;

        public AutoAnimationPlaybackItem(AutoAnimationAnimConfig config)
        {
            Config = config;
            State = AutoAnimationPlaybackState.Loading;
        }

        public AutoAnimationAnimConfig Config { get; private set; }

        public AnimationClip Clip { get; private set; }

        public AutoAnimationPlaybackState State { get; private set; }

        /// <summary>
        /// 0 at the start, 1 at the end of the clip, as the player last reported it.
        /// </summary>
        public float NormalizedTime { get; private set; }

        /// <summary>
        /// Whether Start was called, so the item was played at least in part.
        /// </summary>
        internal bool HasStarted { get; private set; }

        internal AnimationCompleteCallback Callback { get; set; }

        internal bool IsEnded
        {
            get { return State == AutoAnimationPlaybackState.Completed || State == AutoAnimationPlaybackState.Aborted; }
        }

        /// <summary>
        /// The resource provider's answer; a clip arriving after the item was aborted is ignored.
        /// </summary>
        internal void OnClipLoaded(AnimationClip clip)
        {
            if (State != AutoAnimationPlaybackState.Loading)
                return;

            Clip = clip;
            State = AutoAnimationPlaybackState.Waiting;
        }

        public void Start()
        {
            if (IsEnded)
                return;

            State = AutoAnimationPlaybackState.Playing;
            HasStarted = true;
            NormalizedTime = 0;
            if (Started != null)
                Started(this);
        }

        public void Update(float normalizedTime)
        {
            if (State == AutoAnimationPlaybackState.Playing)
                NormalizedTime = normalizedTime;
        }

        public void Complete()
        {
            End(AutoAnimationPlaybackState.Completed);
        }

        public void Abort()
        {
            End(AutoAnimationPlaybackState.Aborted);
        }

        private void End(AutoAnimationPlaybackState state)
        {
            if (IsEnded)
                return;

            State = state;
            if (Ended != null)
                Ended(this);
        }
    }
}
