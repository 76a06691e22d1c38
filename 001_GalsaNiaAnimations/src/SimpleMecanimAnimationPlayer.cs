using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Animations
{
    /// <summary>
    /// Plays the queued items one at a time through the "SpecialA" state of the Animator below
    /// it, swapping each clip in with an override controller. An item's time is counted here, at
    /// the Animator's speed, so it ends after its clip's length: the length of the state that
    /// plays it where an Animator does (a placeholder clip's as the Animator describes it).
    /// </summary>
    public class SimpleMecanimAnimationPlayer : MonoBehaviour, IAnimationPlayer
    {
        private const int BASE_LAYER = 0;
        private const string SPECIAL_STATE = "SpecialA";

        private readonly Queue<AutoAnimationPlaybackItem> _queue = new Queue<AutoAnimationPlaybackItem>();
        private Animator _animator;
        private RuntimeAnimatorController _controller;
        private AutoAnimationPlaybackItem _currentAnimation;

        /// <summary>
        /// Seconds of the current clip played, the second at which it ends, and its length.
        /// </summary>
        private float _time;
        private float _endTime;
        private float _length;

        public AutoAnimationPlaybackItem CurrentAnimation
        {
            get { return _currentAnimation; }
        }

        public AutoAnimationPlaybackItem PendingAnimation
        {
            get { return _queue.Count > 0 ? _queue.Peek() : null; }
        }

        /// <summary>
        /// True once the queue is empty, even while an animation still plays, so the next one can
        /// be queued before it ends.
        /// </summary>
        public virtual bool InputRequired
        {
            get { return _queue.Count == 0; }
        }

        public void Enqueue(AutoAnimationPlaybackItem anim)
        {
            _queue.Enqueue(anim);
        }

        public void ClearPendingAnimations()
        {
            _queue.Clear();
        }

        public void Awake()
        {
            _animator = GetComponentInChildren<Animator>();
            if (_animator != null)
                _controller = _animator.runtimeAnimatorController;
        }

        /// <summary>
        /// Advances the current item and completes it at its end; then starts the head of the
        /// queue once nothing plays and its clip has loaded.
        /// </summary>
        public void Update()
        {
            if (_currentAnimation != null)
            {
                _time += Time.deltaTime * (_animator != null ? _animator.speed : 1f);
                _currentAnimation.Update(NormalizedTime);
                if (_time >= _endTime)
                    CompleteCurrentAnimation();
            }

            if (_currentAnimation == null && _queue.Count > 0 && _queue.Peek().State == AutoAnimationPlaybackState.Waiting)
            {
                StartNextAnimation();
            }
        }

        public void CompleteCurrentAnimation()
        {
            if (_currentAnimation != null)
            {
                AutoAnimationPlaybackItem item = _currentAnimation;
                _currentAnimation = null;
                item.Complete();
            }
        }

        /// <summary>
        /// With fadeTime 0 the current animation ends on the next Update; above 0 it plays on for
        /// that share of its clip's length (never past its end).
        /// </summary>
        public void AbortCurrentAnimation(float fadeTime = 0)
        {
            if (_currentAnimation == null)
                return;

            float end = _time + fadeTime * _length;
            if (end < _endTime)
                _endTime = end;

            if (fadeTime <= 0 && HasOverrideState)
                _animator.Play(SPECIAL_STATE, BASE_LAYER, 1f);
        }

        /// <summary>
        /// Puts the current clip at the leading clip's frame: frame 15 at 30 fps is 0.5 s in.
        /// </summary>
        public void SyncronizeNormalizedTime(int currentMasterFrame)
        {
            if (_currentAnimation == null || _currentAnimation.Clip.frameRate <= 0)
                return;

            _time = currentMasterFrame / _currentAnimation.Clip.frameRate;
            _currentAnimation.Update(NormalizedTime);

            if (HasOverrideState)
            {
                _animator.Play(SPECIAL_STATE, BASE_LAYER, NormalizedTime);
                _animator.Update(0f);
            }
        }

        private float NormalizedTime
        {
            get { return _length > 0 ? _time / _length : 1f; }
        }

        /// <summary>
        /// The clip can be shown only with an Animator that has a controller to override.
        /// </summary>
        private bool HasOverrideState
        {
            get { return _animator != null && _controller != null; }
        }

        /// <summary>
        /// An item without a clip is aborted and dropped; the next Update tries the following one.
        /// </summary>
        private void StartNextAnimation()
        {
            AutoAnimationPlaybackItem item = _queue.Dequeue();
            if (item.Clip == null)
            {
                Debug.LogError(item.Config.Name + " is missing the clip!");
                item.Abort();
                return;
            }

            _currentAnimation = item;
            _time = 0f;
            _length = item.Clip.length;

            if (HasOverrideState)
            {
                AnimatorOverrideController overrideController = new AnimatorOverrideController();
                overrideController.runtimeAnimatorController = _controller;
                overrideController[SPECIAL_STATE] = item.Clip;
                _animator.runtimeAnimatorController = overrideController;
                _animator.Play(SPECIAL_STATE, BASE_LAYER, 0f);
                _animator.Update(0f);
                _length = _animator.GetCurrentAnimatorStateInfo(BASE_LAYER).length;
            }
            _endTime = _length;

            item.Start();
        }
    }
}
