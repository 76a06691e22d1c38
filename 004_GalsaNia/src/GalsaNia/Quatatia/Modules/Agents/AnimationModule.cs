/*
 * Game-entity module that fronts one AutoAnimationController. It forwards animation and
 * visual-state requests and, when an animation completes, moves the owner's renderer state on to
 * its NextState. When the controller is a slave, it also manages temporary master/slave syncing,
 * and it dispatches named animation events to registered listeners. Owner and Controller must be
 * set before use. Most calls go through _controller without checking it, but SetVisualState
 * returns early when it is null.
 */
namespace GalsaNia.Quatatia.Modules.Agents
{
    using GalsaNia.Animations;
    using GalsaNia.Core.Game.Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class AnimationModule : IGameEntityModule
    {
        private AutoAnimationController _controller;
        /// <summary>
        /// Listeners keyed by event type; RegisterEventListener keeps each listener at most once
        /// per list.
        /// </summary>
        private Dictionary<string, List<AnimationEventListener>> _eventListeners = new Dictionary<string, List<AnimationEventListener>>();

        /// <summary>
        /// Incremented on construction and decremented only in the finalizer, so it counts
        /// instances the garbage collector has not yet finalized, not only those in use.
        /// </summary>
        public static int InstanceCount;

        public AnimationModule()
        {
            InstanceCount++;
        }

        private GameEntity _owner;
        public GameEntity Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public AutoAnimationController Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        public Animator Animator
        {
            // Looks the Animator up on the controller's GameObject on every access; nothing is
            // cached.
            get { return _controller.gameObject.GetComponent<Animator>(); }
        }

        ~AnimationModule()
        {
            InstanceCount--;
        }

        public bool IsSlaveController
        {
            get { return _controller is SlaveAutoAnimationController; }
        }

        private SlaveAutoAnimationController SlaveController
        {
            get { return _controller as SlaveAutoAnimationController; }
        }

        /// <summary>
        /// Has no effect unless the controller is a slave; the empty string means there is no
        /// specific animation to sync with.
        /// </summary>
        public void SetMasterController(AutoAnimationController master)
        {
            if (IsSlaveController)
            {
                SlaveController.SetMasterController(master, string.Empty);
            }
        }

        /// <summary>
        /// Slaves the controller to master until the slave reports a completed animation, after
        /// which OnSlaveAnimationCompleted undoes the link. An optional extra handler is subscribed
        /// to that same completion and stored so it can be unsubscribed afterwards; passing none
        /// clears any stored handler.
        /// </summary>
        public void SetMasterForNextAnimation(AutoAnimationController master, string syncWithAnimation = "", AutoAnimationController.AutoAnimationEventHandler OnSlaveAnimationCompletedHandler = null)
        {
            if (IsSlaveController)
            {
                SlaveController.SetMasterController(master, syncWithAnimation);
                SlaveController.SlaveAnimationCompleted += OnSlaveAnimationCompleted;
                if (OnSlaveAnimationCompletedHandler != null)
                {
                    this._customSlaveAnimationCompleteHandler = OnSlaveAnimationCompletedHandler;
                    SlaveController.SlaveAnimationCompleted += OnSlaveAnimationCompletedHandler;
                }
                else
                {
                    this._customSlaveAnimationCompleteHandler = null;
                }
            }
        }
        private AutoAnimationController.AutoAnimationEventHandler _customSlaveAnimationCompleteHandler;

        /// <summary>
        /// Runs on the slave's completion: it stops slaving and detaches both itself and the stored
        /// custom handler, so later slave completions reach neither.
        /// </summary>
        private void OnSlaveAnimationCompleted(object sender, AutoAnimationEventArgs e)
        {
            SlaveController.AbortAnimationSlaving();
            SlaveController.SlaveAnimationCompleted -= OnSlaveAnimationCompleted;
            if (this._customSlaveAnimationCompleteHandler != null)
            {
                SlaveController.SlaveAnimationCompleted -= this._customSlaveAnimationCompleteHandler;
            }
        }

        /// <summary>
        /// animationCompleteState only acts as a switch: any non-null value, even an empty string,
        /// attaches OnAnimationComplete, and its text is never read.
        /// </summary>
        public void PlayAnimation(string animName, string animationCompleteState = null, bool abortAnimation = false)
        {
            if (animationCompleteState == null)
            {
                _controller.PlayAnimation(animName, (AnimationCompleteCallback)null, abortAnimation);
            }
            else
            {
                _controller.PlayAnimation(animName, OnAnimationComplete, abortAnimation);
            }
        }

        public void SetVisualState(string visualStateName, string animationCompleteState = null, bool playTransition = true)
        {
            if (_controller == null)
            {
                return;
            }
            // Any slave link is dropped first, so the new state is applied without regard to the
            // master.
            if (_controller is SlaveAutoAnimationController)
            {
                SlaveController.AbortAnimationSlaving();
            }
            if (animationCompleteState == null)
            {
                // The controller's third argument is a skip-transition flag, hence the inversion:
                // playTransition true passes false.
                _controller.SetVisualState(visualStateName, (AnimationCompleteCallback)null, !playTransition);
            }
            else
            {
                _controller.SetVisualState(visualStateName, OnAnimationComplete, !playTransition);
            }
        }

        /// <summary>
        /// Throws when the same listener is registered twice for one type; the same listener under
        /// different types is allowed.
        /// </summary>
        public void RegisterEventListener(string type, AnimationEventListener listener)
        {
            if (!_eventListeners.ContainsKey(type))
            {
                _eventListeners.Add(type, new List<AnimationEventListener>());
            }
            if (!_eventListeners[type].Contains(listener))
            {
                _eventListeners[type].Add(listener);
            }
            else
            {
                throw new Exception("AnimationEventListener already registered!");
            }
        }

        /// <summary>
        /// Unknown types, and listeners that were never registered, are ignored without error.
        /// </summary>
        public void UnRegisterEventListener(string type, AnimationEventListener listener)
        {
            if (_eventListeners.ContainsKey(type) && _eventListeners[type].Contains(listener))
            {
                _eventListeners[type].Remove(listener);
            }
        }

        public void FireEvent(string type, Dictionary<string, string> data)
        {
            if (_eventListeners.ContainsKey(type))
            {
                // Iterates a copy, so a listener may register or unregister listeners during
                // dispatch without breaking the loop; an unknown type fires nothing.
                foreach (AnimationEventListener listener in _eventListeners[type].ToArray())
                {
                    listener(data);
                }
            }
        }

        /// <summary>
        /// Advances one step only: the next state is set with no completion state, so it does not
        /// chain further by itself. A missing owner, a non-mesh renderer or missing state info ends
        /// the chain silently.
        /// </summary>
        private void OnAnimationComplete(AnimationResult result)
        {
            if ((Owner == null)
                || (Owner.Renderer == null)
                || !(Owner.Renderer is MeshRenderModule))
            {
                return;
            }
            MeshRenderInfo stateInfo = (Owner.Renderer as MeshRenderModule).GetStateInfo(Owner.Renderer.State);
            if (stateInfo == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(stateInfo.NextState))
            {
                SetVisualState(stateInfo.NextState);
            }
        }

        public delegate void AnimationEventListener(Dictionary<string, string> data);
    }
}
