/*
 * Plays queued animation clips on a child Animator one at a time by swapping each clip into the
 * "SpecialA" state of an override controller. Enqueue adds items. Update starts the head item once
 * its State is CanStart and no item is running. Update completes the running item when the base
 * layer reaches the end of "SpecialA". Items without a clip are aborted and dropped.
 */
using UnityEngine;
using GalsaNia.Animations;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Cutscenes
{
    public class CutsceneAnimationPreviewPlayer : MonoBehaviour, IAnimationPlayer
    {
        const int BASE_LAYER = 0;

        private Animator _animator;
        public RuntimeAnimatorController _controller;
        /// <summary>
        /// Items waiting to play. This is null until Awake runs, so Enqueue, ClearPendingAnimations
        /// and Update each create it when needed.
        /// </summary>
        private Queue<AutoAnimationPlaybackItem> _queue;
        private AutoAnimationPlaybackItem _currentAnimation;

        public AutoAnimationPlaybackItem CurrentAnimation
        {
            get { return _currentAnimation; }
        }

        public AutoAnimationPlaybackItem PendingAnimation
        {
            get { return (_queue.Count > 0) ?_queue.Peek() : null; }
        }

        /// <summary>
        /// True whenever nothing is waiting, even while an item is still playing.
        /// </summary>
        public bool InputRequired
        {
            get { return _queue.Count == 0; }
        }

        public RuntimeAnimatorController Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        public void Enqueue(AutoAnimationPlaybackItem anim)
        {
            if (_queue == null)
            {
                Awake();
            }

            _queue.Enqueue(anim);
        }

        public void OnAnimatorMove()
        {
            Debug.Log("OnAnimatorMove");
        }

        public void ClearPendingAnimations()
        {
            if (_queue == null)
            {
                Awake();
            }

            _queue.Clear();
        }

        public Animator Animator
        {
            get { return _animator; }
        }

        public void Awake()
        {
            _animator = GetComponentInChildren<Animator>();
            _queue = new Queue<AutoAnimationPlaybackItem>(); 
        }

        public void Update()
        {
            if (_queue == null)
            {
                _animator = GetComponentInChildren<Animator>();
                _queue = new Queue<AutoAnimationPlaybackItem>(); 
            }

            if (_currentAnimation != null)
            {
                var stateInfo = _animator.GetCurrentAnimatorStateInfo(BASE_LAYER);

                // we detect the end of an animation simply by sampling the normalizedTime.
                // if it's greater than 1.0 we've reached the end.
                if (stateInfo.IsName("SpecialA") && stateInfo.normalizedTime >= 1.0f)
                {
                    // Completion also requires the current state to be "SpecialA", so the item
                    // stays current while the Animator is in any other state. For example,
                    // normalizedTime 0.98 keeps it running and 1.0 completes it.
                    CompleteCurrentAnimation();
                }
            }

            // Only one item plays at a time, and the head item blocks the queue until its State
            // becomes CanStart.
            if (_currentAnimation == null && _queue.Count > 0 && _queue.Peek().State == AutoAnimationPlaybackState.CanStart)
            {
                StartNextAnimation();
            }
        }

        private void StartNextAnimation()
        {
            Debug.LogWarning("Starting next animation");

            _currentAnimation = _queue.Dequeue();

            if (_currentAnimation.Clip == null)
            {
                Debug.LogError(_currentAnimation.Config.Name + " is missing the clip!");
                _currentAnimation.Abort();
                _currentAnimation = null;
                return;
            }

            // A new override controller is built from _controller for every item, and only the
            // "SpecialA" slot is replaced. Controller must therefore be set before the first item
            // starts.
            var overrideController = new AnimatorOverrideController();
            overrideController.runtimeAnimatorController = _controller;
            Debug.LogWarning("Clip: " + _currentAnimation.Clip.name);
            overrideController["SpecialA"] = _currentAnimation.Clip;
            _currentAnimation.Clip.wrapMode = WrapMode.Once;

            _animator.runtimeAnimatorController = overrideController;

            // Have to go like this because changing states instantly transitions to neutral state
            _animator.Play("SpecialA", BASE_LAYER, 0f);
            // Zero-length updates evaluate the Animator without advancing time, so the new state
            // is applied before the item is marked as started.
            _animator.Update(0f);
            _animator.Update(0f);

            _currentAnimation.Start();
        }

        public void CompleteCurrentAnimation()
        {
            if (_currentAnimation != null)
            {
                _currentAnimation.Complete();
                _currentAnimation = null;
            }
        }

        /// <summary>
        /// Moves the current base-layer state to its end (normalized time 1.0), either at once or
        /// by cross-fading over fadeTime seconds. It leaves _currentAnimation alone; if that state
        /// is "SpecialA", the next Update then completes the item.
        /// </summary>
        public void AbortCurrentAnimation(float fadeTime = 0f)
        {
            if (_animator == null)
            {
                return;
            }

            var currentInfo = _animator.GetCurrentAnimatorStateInfo(BASE_LAYER);

            if (fadeTime > 0f)
            {
                _animator.CrossFade(currentInfo.nameHash, fadeTime, BASE_LAYER, 1.0f);
            }
            else
            {
                _animator.Play(currentInfo.nameHash, BASE_LAYER, 1.0f);
            }

            _animator.Update(0f);
            _animator.Update(0f);
        }

        public void SyncronizeNormalizedTime(int currentMasterFrame)
        {
        }
    }
}
