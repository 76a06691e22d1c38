using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations.Config;
using UnityEngine;

namespace GalsaNia.Animations
{
    /// <summary>
    /// Plays an object's animations by visual state. While its player asks for input and nothing
    /// of its own is queued, the filter picks the next animation of the current state; requested
    /// animations and state transitions go through the same queue and replace such a pick. An
    /// animation with a TargetSate moves the controller to that state when it starts.
    /// </summary>
    public class AutoAnimationController : MonoBehaviour, IAnimationProvider
    {
        public delegate void AutoAnimationEventHandler(object sender, AutoAnimationEventArgs e);

        /// <summary>
        /// Merged into one set of states by Initialize.
        /// </summary>
        public List<AutoAnimationConfig> configs = new List<AutoAnimationConfig>();

        /// <summary>
        /// The state Initialize starts in; the first state when there is none of this name.
        /// </summary>
        public string defaultStateName = "default";

        /// <summary>
        /// Raised when the player starts one of this controller's items.
        /// </summary>
        public event AutoAnimationEventHandler AnimationStarted;

        /// <summary>
        /// Raised when a started item ends, completed or aborted; an item dropped before it
        /// started raises nothing.
        /// </summary>
        public event AutoAnimationEventHandler AnimationCompleted;

        protected AutoAnimationConfig _states;
        protected IAnimationPlayer _player;

        private IAnimationResourceProvider _resourceProvider;
        private IAutoAnimationFilter _filter;
        private AutoAnimationStateConfig _currentState;
        private AutoAnimationPlaybackItem _currentItem;
        private VisualStateChangedHandler _visualStateChanged;

        /// <summary>
        /// Items enqueued in the player that have not started yet, in order.
        /// </summary>
        private readonly List<AutoAnimationPlaybackItem> _pending = new List<AutoAnimationPlaybackItem>();

        /// <summary>
        /// The filter's pick while it waits in the queue. It is only enqueued into an empty queue,
        /// so while it is set it is the only pending item.
        /// </summary>
        private AutoAnimationPlaybackItem _pendingPick;

        public IAnimationPlayer Player
        {
            get { return _player; }
        }

        public IAnimationResourceProvider ResourceProvider
        {
            get { return _resourceProvider; }
        }

        /// <summary>
        /// Null before Initialize or without states.
        /// </summary>
        public string CurrentStateName
        {
            get { return _currentState != null ? _currentState.Name : null; }
        }

        /// <summary>
        /// The item playing now, or null.
        /// </summary>
        public AutoAnimationPlaybackItem CurrentPlaybackItem
        {
            get { return _currentItem; }
        }

        public AutoAnimationDebugInfo DebugInfo
        {
            get { return new AutoAnimationDebugInfo(this); }
        }

        internal AutoAnimationConfig StateConfig
        {
            get { return _states; }
        }

        /// <summary>
        /// Takes the player, provider and filter and merges the configs. Called again, it drops
        /// what is queued and keeps the current state if the new configs still have it.
        /// </summary>
        public void Initialize(IAnimationPlayer player, IAnimationResourceProvider resourceProvider, IAutoAnimationFilter filter)
        {
            if (_player != null)
                ClearPendingAnimations();

            _player = player;
            _resourceProvider = resourceProvider;
            _filter = filter;

            string stateName = CurrentStateName;
            _states = new AutoAnimationConfig();
            foreach (AutoAnimationConfig config in configs)
            {
                if (config != null)
                    _states.Merge(config);
            }

            _currentState = (stateName != null ? _states.GetState(stateName) : null)
                ?? _states.GetState(defaultStateName)
                ?? _states.States.FirstOrDefault();
        }

        public bool HasState(string stateName)
        {
            return _states != null && _states.GetState(stateName) != null;
        }

        /// <summary>
        /// A new item for the named animation, its clip already requested from the provider; null
        /// if no state has it. It is not queued.
        /// </summary>
        public AutoAnimationPlaybackItem GetAnimation(string animationName)
        {
            AutoAnimationAnimConfig animation = FindAnimation(animationName);
            if (animation == null)
                return null;

            return CreateItem(animation, null);
        }

        /// <summary>
        /// Queues the named animation, looked up in the current state first and then in all. With
        /// immediately, what is queued is dropped and the current animation is ended first.
        /// </summary>
        public void PlayAnimation(string animationName, AnimationCompleteCallback callback = null, bool immediately = false)
        {
            AutoAnimationAnimConfig animation = FindAnimation(animationName);
            if (animation == null)
            {
                Debug.LogWarning(name + ": no animation " + animationName);
                if (callback != null)
                    callback(AnimationResult.ABORTED);
                return;
            }

            if (immediately)
            {
                ClearPendingAnimations();
                _player.AbortCurrentAnimation(0);
            }
            EnqueueAnimation(animation, callback);
        }

        /// <summary>
        /// Moves to the state: with immediately at once, ending what plays; otherwise through the
        /// current state's transition to it if there is one, queued, or else at once. The callback
        /// gets COMPLETED when the state is reached (at once when it is the current one already).
        /// </summary>
        public void SetVisualState(string stateName, AnimationCompleteCallback callback = null, bool immediately = false)
        {
            AutoAnimationStateConfig target = _states != null ? _states.GetState(stateName) : null;
            if (target == null)
            {
                Debug.LogWarning(name + ": no visual state " + stateName);
                if (callback != null)
                    callback(AnimationResult.ABORTED);
                return;
            }

            if (immediately)
            {
                ClearPendingAnimations();
                _player.AbortCurrentAnimation(0);
                ChangeState(target);
                if (callback != null)
                    callback(AnimationResult.COMPLETED);
                return;
            }

            // A transition to that state already queued is not queued twice; it answers this
            // caller too.
            AutoAnimationPlaybackItem queued = _pending.FirstOrDefault(item => item.Config.TargetSate == stateName);
            if (queued != null)
            {
                queued.Callback += callback;
                return;
            }

            if (target == _currentState)
            {
                if (callback != null)
                    callback(AnimationResult.COMPLETED);
                return;
            }

            AutoAnimationAnimConfig transition = _currentState != null
                ? _currentState.Animations.FirstOrDefault(animation => animation.TargetSate == stateName)
                : null;
            if (transition != null)
            {
                EnqueueAnimation(transition, callback);
                return;
            }

            ChangeState(target);
            if (callback != null)
                callback(AnimationResult.COMPLETED);
        }

        public void RegisterVisualStateChangedHandler(VisualStateChangedHandler handler)
        {
            _visualStateChanged += handler;
        }

        public void UnregisterVisualStateChangedHandler(VisualStateChangedHandler handler)
        {
            _visualStateChanged -= handler;
        }

        /// <summary>
        /// Queues the animation behind what is queued, replacing a waiting pick of the filter.
        /// </summary>
        protected AutoAnimationPlaybackItem EnqueueAnimation(AutoAnimationAnimConfig animation, AnimationCompleteCallback callback)
        {
            DropPendingPick();
            AutoAnimationPlaybackItem item = CreateItem(animation, callback);
            _pending.Add(item);
            _player.Enqueue(item);
            return item;
        }

        /// <summary>
        /// Empties the player's queue; the dropped items are aborted, so their callbacks get
        /// ABORTED. The current animation plays on.
        /// </summary>
        protected void ClearPendingAnimations()
        {
            if (_player != null)
                _player.ClearPendingAnimations();

            AutoAnimationPlaybackItem[] dropped = _pending.ToArray();
            _pending.Clear();
            _pendingPick = null;
            foreach (AutoAnimationPlaybackItem item in dropped)
            {
                item.Abort();
            }
        }

        private void Update()
        {
            if (_player == null || _filter == null || _currentState == null)
                return;

            if (_pending.Count > 0 || !_player.InputRequired)
                return;

            AutoAnimationAnimConfig next = _filter.FilterAnimations(this, _currentState.Animations);
            if (next == null)
                return;

            AutoAnimationPlaybackItem item = CreateItem(next, null);
            _pending.Add(item);
            _pendingPick = item;
            _player.Enqueue(item);
        }

        private AutoAnimationAnimConfig FindAnimation(string animationName)
        {
            if (_states == null)
                return null;

            AutoAnimationAnimConfig animation = _currentState != null
                ? _currentState.Animations.FirstOrDefault(each => each.Name == animationName)
                : null;
            return animation ?? _states.GetAnimationWhere(each => each.Name == animationName);
        }

        private AutoAnimationPlaybackItem CreateItem(AutoAnimationAnimConfig animation, AnimationCompleteCallback callback)
        {
            AutoAnimationPlaybackItem item = new AutoAnimationPlaybackItem(animation);
            item.Callback = callback;
            item.Started += OnItemStarted;
            item.Ended += OnItemEnded;

            if (_resourceProvider != null)
                _resourceProvider.LoadAnimationAsync(animation, item.OnClipLoaded);
            else
                item.OnClipLoaded(null);
            return item;
        }

        private void DropPendingPick()
        {
            if (_pendingPick == null)
                return;

            AutoAnimationPlaybackItem pick = _pendingPick;
            _pendingPick = null;
            _pending.Remove(pick);
            _player.ClearPendingAnimations();
            pick.Abort();
        }

        private void ChangeState(AutoAnimationStateConfig state)
        {
            if (state == _currentState)
                return;

            _currentState = state;
            // A pick of the old state's animations must not play in the new one.
            DropPendingPick();
            if (_visualStateChanged != null)
                _visualStateChanged(this, state.Name);
        }

        private void OnItemStarted(AutoAnimationPlaybackItem item)
        {
            _pending.Remove(item);
            if (_pendingPick == item)
                _pendingPick = null;
            _currentItem = item;

            if (!string.IsNullOrEmpty(item.Config.TargetSate))
            {
                AutoAnimationStateConfig target = _states.GetState(item.Config.TargetSate);
                if (target != null)
                    ChangeState(target);
            }

            if (AnimationStarted != null)
                AnimationStarted(this, new AutoAnimationEventArgs(item));
        }

        private void OnItemEnded(AutoAnimationPlaybackItem item)
        {
            _pending.Remove(item);
            if (_pendingPick == item)
                _pendingPick = null;
            if (_currentItem == item)
                _currentItem = null;

            if (item.Callback != null)
                item.Callback(item.State == AutoAnimationPlaybackState.Completed ? AnimationResult.COMPLETED : AnimationResult.ABORTED);

            if (item.HasStarted && AnimationCompleted != null)
                AnimationCompleted(this, new AutoAnimationEventArgs(item));
        }
    }
}
