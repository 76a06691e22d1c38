/*
 * Makes one controller follow another: it listens to a master controller's start and completion
 * events and plays its own matching animation, keeping its frame aligned with the master's.
 * SetMasterController wires the events; a master start leads to Sync, which finds the slave
 * animation, replaces whatever is playing and queued with it, and adds a one-time start handler.
 * That handler aligns time and, if anyone subscribed to SlaveAnimationCompleted, adds a one-time
 * completion handler that forwards the event. LateUpdate realigns frames each frame while the
 * tracked pair is playing, and master completion of the tracked item ends the pairing.
 */
using GalsaNia.Animations.Config;
using System;
using UnityEngine;

namespace GalsaNia.Animations
{
    public class SlaveAutoAnimationController : AutoAnimationController
    {
        /// <summary>
        /// When false, SyncTime does nothing and the slave plays at its own pace.
        /// </summary>
        public bool SynchronizeTime = true;

        public event AutoAnimationEventHandler SlaveAnimationCompleted;
        private AutoAnimationController _master;

        /// <summary>
        /// Set by Sync and cleared when the master completes this same item; SyncTime only works
        /// while it is non-null.
        /// </summary>
        private AutoAnimationPlaybackItem _currentMasterAnimation;
        /// <summary>
        /// Compared by reference with the player's current config, so time sync applies only to the
        /// animation Sync enqueued.
        /// </summary>
        private AutoAnimationAnimConfig _currentSlaveAnimation;
        /// <summary>
        /// Empty means follow any master animation; otherwise the master animation of this name.
        /// </summary>
        private string _syncWithAnimation;

        private void OnDestroy()
        {
            if(_master != null)
            {
                _master.AnimationStarted -= OnAnimationStarted;
                _master.AnimationCompleted -= OnAnimationCompleted;
            }
        }

        /// <summary>
        /// The finalizer detaches from the master in the same way OnDestroy does.
        /// </summary>
        ~SlaveAutoAnimationController()
        {
            if(_master != null)
            {
                _master.AnimationStarted -= OnAnimationStarted;
                _master.AnimationCompleted -= OnAnimationCompleted;
            }
           
        }

        /// <summary>
        /// Removes itself after forwarding, so each subscription made in SyncTimeOnAnimationStart
        /// forwards one completion.
        /// </summary>
        public void OnSlaveAnimationCompleted(object sender, AutoAnimationEventArgs e)
        {
            SlaveAnimationCompleted(this, new AutoAnimationEventArgs(e.Item));
            AnimationCompleted -= OnSlaveAnimationCompleted;       
        }

        public void AbortAnimationSlaving()
        {
            // The reference to the master is kept; only the event handlers are removed, so
            // SetMasterController is needed to follow again.
            if (_master != null)
            {
                _master.AnimationStarted -= OnAnimationStarted;
                _master.AnimationCompleted -= OnAnimationCompleted;
            }
            ClearPendingAnimations();
            _currentMasterAnimation = null;
            _syncWithAnimation = "";
        }

        public void SetMasterController(AutoAnimationController master, string syncWithAnimation = "")
        {
            // Drops all SlaveAnimationCompleted subscribers, so callers must subscribe after
            // setting the master.
            SlaveAnimationCompleted = null;
            _syncWithAnimation = syncWithAnimation;
            // Unsubscribing before resubscribing means calling again with the same master does not
            // attach the handlers twice.
            if (_master != null)
            {
                _master.AnimationStarted -= OnAnimationStarted;
                _master.AnimationCompleted -= OnAnimationCompleted;
            }
            

            _master = master;

            if(_master != null)
            {
                _master.AnimationStarted += OnAnimationStarted;
                _master.AnimationCompleted += OnAnimationCompleted;
            }
           
        }

        private void OnAnimationStarted(object sender, AutoAnimationEventArgs e)
        {
            Debug.Log("Animation started! - " + e.Item.Config.Name);

            if (enabled && _syncWithAnimation == "" || e.Item.Config.Name == _syncWithAnimation)
            {
                Debug.Log(this.gameObject.name + " Slave Animation started! - " + e.Item.Config.Name);
                Sync(e.Item);
            }
        }

        public void Sync(AutoAnimationPlaybackItem masterAnimationPlaybackItem)
        {
          
            // A slave animation matches by the same Name as the master's config or by a
            // "masterAnim" property equal to the master config's Id.
            AutoAnimationAnimConfig anim = _states.GetAnimationWhere(animation => animation.Name == masterAnimationPlaybackItem.Config.Name || animation.Properties.GetProperty<string>("masterAnim", null) == masterAnimationPlaybackItem.Config.Id);

            if(anim != null)
            {
                _currentMasterAnimation = masterAnimationPlaybackItem;
                _currentSlaveAnimation = anim;
                // The queue is cleared and the current animation aborted so the matching animation
                // plays next rather than after pending ones.
                ClearPendingAnimations();
                _player.AbortCurrentAnimation(0);
                EnqueueAnimation(anim, null);
                Debug.Log(this.gameObject.name + " Slave Animation found enqueued - " + masterAnimationPlaybackItem.Config.Name);

                // Time is aligned when the slave animation actually starts, since until then the
                // player's current animation is not the enqueued one.
                AnimationStarted += SyncTimeOnAnimationStart;
            }
            else
            {
                Debug.Log(this.gameObject.name + " Slave Animation NOT FOUND :O - " + masterAnimationPlaybackItem.Config.Name);
            }
           
        }

        public void LateUpdate()
        {
            SyncTime();
        }

        void SyncTimeOnAnimationStart(object sender, AutoAnimationEventArgs e)
        {
            SyncTime();
            AnimationStarted -= SyncTimeOnAnimationStart;
            if(SlaveAnimationCompleted != null)
            {
                // The completion handler is only added when someone listens, because it raises
                // SlaveAnimationCompleted.
                AnimationCompleted += OnSlaveAnimationCompleted;
            }
           
        }

        private void SyncTime()
        {
            if (SynchronizeTime && _currentMasterAnimation != null && _player.CurrentAnimation != null && _player.CurrentAnimation.Config == _currentSlaveAnimation)
            {
                // Frame index = normalized time × length × frame rate, truncated; for a 2 s clip
                // at 30 fps and time 0.5, frame 30. A slave at 0.4 on the same clip is at frame
                // 24, a difference of 6, so the player gets 30.
                int nrFrameMaster = (int)(_currentMasterAnimation.NormalizedTime * (_currentMasterAnimation.Clip.length * _currentMasterAnimation.Clip.frameRate));
                int nrFrameSlave = (int)(_player.CurrentAnimation.NormalizedTime * (_player.CurrentAnimation.Clip.length * _player.CurrentAnimation.Clip.frameRate));
                int difference = nrFrameMaster - nrFrameSlave;



                // Truncation to whole frames means drift of less than a frame triggers no
                // adjustment.
                if (Math.Abs(difference) > 0)
                {
                    _player.SyncronizeNormalizedTime(nrFrameMaster);
                }
            }
        }

        private void OnAnimationCompleted(object sender, AutoAnimationEventArgs e)
        {
            // Only completion of the tracked master item, compared by reference, ends the pairing
            // and stops SyncTime.
            if(_currentMasterAnimation == e.Item)
            {
                _currentMasterAnimation = null;
                _currentSlaveAnimation = null;
            }
        }
    }
}
