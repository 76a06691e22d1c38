/*
 * Runs one gambler entity's shuffle-and-pick game as a state machine. The gambler starts in
 * Inactive, First or PrePlay, depending on the manager. StartGambleMessage moves it from PrePlay
 * to Play, which shuffles the chests. Selection follows, where a click in ChooseChest requests
 * payment. ChestChosen, CompleteGame and OnOpenComplete then animate the chosen chest and drop the
 * reward. Reset moves the gambler to Inactive and then Finished. CheckState, run on every
 * simulation update and on gamble-data changes, returns it to PrePlay once the manager reports the
 * gamble active again. Each assignment to currentState shows or hides the reward display and
 * publishes GambleStateChangedMessage when the state actually changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Core.Messages;
using GalsaNia.Animations;
using IInstanceManager = GalsaNia.Quatatia.Park.IInstanceManager;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Animation;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling.Scripts;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling
{
    public class GambleModule : IDisposable, IGameEntityModule, IVisualStateProvider, IPlayerTriggerHandler, ISimulationListener
    {
        public enum GambleState
        {
            None,
            PrePlay,
            Play,
            Selection,
            WaitForFinish,
            Finished,
            Inactive,
            Locked,
            First
        }

        public const string STATE_GAMBLING = "gambling";
        public const string STATE_DISAPPEAR = "disappeared";

        private IInstanceManager _instanceManager;
        private IMessageBus _bus;
        private GambleManager _gambleManager;
        /// <summary>
        /// Index of the clicked chest, passed to the flying and opening animations. It is -1 until
        /// a chest is chosen and is reset to -1 when a new round starts.
        /// </summary>
        private int _selectedIndex = -1;
        /// <summary>
        /// Null means the reward effect starts at TargetCell's world position instead.
        /// </summary>
        private Vector3? _targetPosition;
        /// <summary>
        /// Selector object of the clicked chest. Its particle effect is played on choice and
        /// stopped after opening, and it is cleared in OnOpenComplete. CompleteGame dereferences
        /// it, so it must be set by then.
        /// </summary>
        GameObject ChosenObject;
        /// <summary>
        /// Bus subscriptions made in the constructor, released in Dispose.
        /// </summary>
        private List<MessageSubscriptionToken> _tokens = new List<MessageSubscriptionToken>();

        /// <summary>
        /// Resolved from the service locator on first use and cached.
        /// </summary>
        private IInstanceManager instanceManager
        {
            get
            {
                if (_instanceManager == null)
                {
                    _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
                }

                return _instanceManager;
            }
        }

        public GameEntity Owner { get; set; }
        public Cell TargetCell { get; private set; }
        public GambleReward CurrentReward { get; set; }

        private GambleState _currentState = GambleState.None;
        private GambleState currentState
        {
            get { return _currentState; }
            set
            {
                var lastState = _currentState;
                _currentState = value;
                
                // PrePlay shows the rewards, while Locked and First hide them. All three put the
                // animator back into "standing", and every other state hides the rewards.
                if (_currentState == GambleState.PrePlay
                    || _currentState == GambleState.Locked
                    || _currentState == GambleState.First)
                {
                    if (_currentState != GambleState.Locked && _currentState != GambleState.First)
                    {
                        ShowRewards();
                    }
                    else
                    {
                        HideRewards();                        
                    }
                    
                    if (_animator != null)
                    {
                        _animator.SetVisualState("standing");
                    }
                }
                else
                {
                    HideRewards();
                }

                // Assigning the same state again still refreshes the display but publishes
                // nothing.
                if (lastState != _currentState)
                {
                    _bus.Publish(new GambleStateChangedMessage(this, _currentState));
                }
            }
        }

        private SyncedAnimationModule _animationModule = null;
        /// <summary>
        /// Looked up from Owner on first use. While Owner is null it returns null, and the lookup
        /// is tried again on the next access.
        /// </summary>
        private SyncedAnimationModule _animator
        {
            get
            {
                if (_animationModule == null && Owner != null)
                {
                    _animationModule = Owner.GetModule<SyncedAnimationModule>();
                }

                return _animationModule;
            }
        }

        public GambleModule(IMessageBus bus, GambleManager gambleManager)
        {
            _bus = bus;
            _gambleManager = gambleManager;

            _tokens.Add(bus.Subscribe<StartGambleMessage>(OnGambleTriggered));
            _tokens.Add(bus.Subscribe<ParkSwitchingMessage>(OnParkSwitching));
            _tokens.Add(bus.Subscribe<GambleDataChangedEvent>(OnGambleDataChanged));

            // The starting state follows the manager at construction: on cooldown gives Inactive,
            // first meeting gives First, otherwise PrePlay.
            if (!_gambleManager.GambleActive())
            {
                currentState = GambleState.Inactive;
            }
            else if (_gambleManager.FirstGamble())
            {
                currentState = GambleState.First;
            }
            else
            {
                currentState = GambleState.PrePlay;
            }
        }

        /// <summary>
        /// Only a PrePlay gambler starts a round, so a repeated StartGambleMessage during a round
        /// is ignored.
        /// </summary>
        private void StartGambling()
        {
            if (currentState == GambleState.PrePlay)
            {
                _selectedIndex = -1;
                currentState = GambleState.Play;
                ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(StartGambleCoroutine());
            }
        }
        private IEnumerator StartGambleCoroutine()
        {
            //Wait so the camera can be moved there
            yield return new WaitForSeconds(1.75f);

            // OnShuffleComplete runs when the shuffle ends and opens the chests for selection.
            _animator.PlayAnimation("default_shuffling", OnShuffleComplete);
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("shuffle_game_go");
            var renderer = Owner != null ? Owner.Renderer as MeshRenderModule : null;
            if(renderer != null)
            {
                var effects = renderer.PrefabInstance.GetComponentsInChildren<ParticleSystem>();
                foreach(var fx in effects)
                {
                    PlayEffect(fx.gameObject);
                }
            }
        }
        
        /// <summary>
        /// Looks up which anchor is paired with the clicked selector and records both, so the drop
        /// position matches the chosen chest. Without a sender or a matching pair, the reward falls
        /// at the owner's center cell.
        /// </summary>
        private void ChooseChest(int index, SelectorComponent sender = null)
        {
            if (_gambleManager != null)
            {
                GameObject anchor = null;
                if (sender != null)
                {
                    var renderer = Owner != null ? Owner.Renderer as MeshRenderModule : null;
                    if(renderer != null)
                    {
                        var rewardComponent = (Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponentInChildren<GambleRewardComponent>();
                        if(rewardComponent != null)
                        {
                            foreach (var selectorAnchorpair in rewardComponent.AnchorsToSelectors)
                            {
                                if (selectorAnchorpair.key == sender.gameObject)
                                {
                                    anchor = selectorAnchorpair.gameObject;
                                    ChosenObject = selectorAnchorpair.key;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (anchor != null)
                {
                    _targetPosition = anchor.transform.position;
                    var dropLocation = anchor.GetComponent<GambleRewardAnchor>();
                    if(dropLocation != null)
                    {
                        // An anchor with GambleRewardAnchor decides the drop cell itself.
                        // Otherwise the anchor position, with its y doubled, is converted to a
                        // cell.
                        TargetCell = dropLocation.GetRewardDropPosition().ToCell();
                    }
                    else
                    {
                        TargetCell = new Vector3(anchor.transform.position.x, anchor.transform.position.y * 2, anchor.transform.position.z).ToCell();
                    }
                }
                else
                {
                    _targetPosition = null;
                    TargetCell = Owner.Spatial.CenterCell;
                }
                
                // Opens the confirmation and payment flow; the index is recorded after this call.
                _gambleManager.RequestGamble(this);
            }
            _selectedIndex = index;
        }

        public void ChestChosen()
        {
            var renderer = Owner != null ? Owner.Renderer as MeshRenderModule : null;
            if (renderer != null)
            {
                var selector = (Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponentInChildren<SelectorListener>();
                // Removing the click handler stops further chest choices in this round.
                selector.OnSelectorClicked = null;
            }

            if(ChosenObject != null)
            {
                PlayEffect(ChosenObject);
            }

            currentState = GambleState.WaitForFinish;
            // The flying animation is played for the chest at _selectedIndex.
            _animator.SetVisualState("flying", _selectedIndex);
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("shuffle_game_win");
        }

        private void OnShuffleComplete(AnimationResult result)
        {
            _animator.SetVisualState("standing");    
            currentState = GambleState.Selection;
            var renderer = Owner != null ? Owner.Renderer as MeshRenderModule : null;
            if (renderer != null)
            {
                // Selection begins only now: clicks on the selectors are routed to ChooseChest.
                // The shuffle particles are stopped, and each stop also spawns a small dust
                // effect.
                var selector = (Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponentInChildren<SelectorListener>();
                selector.OnSelectorClicked = new SelectorListener.SelectorClickedEvent(ChooseChest);
                var effects = renderer.PrefabInstance.GetComponentsInChildren<ParticleSystem>();
                foreach (var fx in effects)
                {
                    StopEffect(fx.gameObject);
                }
            }
        }

        public void DropReward()
        {
            _gambleManager.DropReward(CurrentReward, TargetCell, _targetPosition);
            // Reset runs as a coroutine so the state changes happen after its delays, not at once.
            ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(Reset());
        }

        public void CompleteGame()
        {
            // OnOpenComplete runs when the opening animation ends and drops the reward.
            _animator.PlayAnimation("flying_ts_open", OnOpenComplete, false, _selectedIndex);

            var root = ChosenObject.GetComponentsInChildren<Transform>().Where(t => t.name == "chest_all_root_JNT").FirstOrDefault();

            //In case their names change in the future
            if (root == null)
            {
                Debug.LogWarning("[FX]Couldn't find 'chest_all_root_JNT' for GambleChestGlowEffect. Using root JNT");
                // Fallback: the first child transform whose name contains both "root" and "JNT".
                // If none is found, root stays null for the effect.
                root = ChosenObject.GetComponentsInChildren<Transform>().Where(t => t.name.Contains("root") && t.name.Contains("JNT")).FirstOrDefault();
            }

            var effect = new ParticleVisualEffect(ChosenObject.transform.localPosition, Vector3.zero, "GambleChestGlowEffect", root);
            _bus.Publish(new EffectMessage(this, effect));
        }

        public IEnumerator Reset()
        {
            // Two seconds after the drop the gambler becomes Inactive and GambleFinishedMessage is
            // sent. One second later it becomes Finished. CheckState can move it to PrePlay from
            // either state once the gamble is active.
            yield return new WaitForSeconds(2f);
            currentState = GambleState.Inactive;
            _bus.Publish(new GambleFinishedMessage(this));
            yield return DelayedFinish();
        }
        public IEnumerator DelayedFinish()
        {
            yield return new WaitForSeconds(1f);
            currentState = GambleState.Finished;
        }

        private void OnOpenComplete(AnimationResult result)
        {
            // The reward is dropped first, and only then is the opened chest shown on the ground
            // and its effect stopped.
            DropReward();
            _animator.SetVisualState("groundOpen", _selectedIndex);

            if (ChosenObject != null)
            {
                StopEffect(ChosenObject);
                ChosenObject = null;
            }
        }

        private void ShowRewards()
        {
            var renderer = Owner != null ? Owner.Renderer as MeshRenderModule : null;
            if (renderer != null && renderer.PrefabInstance != null)
            {
                // The reward component is also found when inactive. Rewards are recomputed from
                // the manager at every call, so the display follows the current price and
                // currency.
                var rewardMaterial = (Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponentInChildren<GambleRewardComponent>(true);
                rewardMaterial.ShowRewards(_gambleManager.GetRewards(this));
            }
        }

        private void HideRewards()
        {
            var renderer = Owner != null ? Owner.Renderer as MeshRenderModule : null;
            if (renderer != null && renderer.PrefabInstance != null)
            {
                var rewardMaterial = renderer.PrefabInstance.GetComponentInChildren<GambleRewardComponent>(true);
                rewardMaterial.HideRewards();
            }
        }

        /// <summary>
        /// Uses the first particle system under target, if any, and switches on its
        /// PositionFollower. That component must be present on it.
        /// </summary>
        public void PlayEffect(GameObject target)
        {
            var fx = target.GetComponentInChildren<ParticleSystem>();
            if(fx != null)
            {
                fx.GetComponent<PositionFollower>().enabled = true;
                if (!fx.isPlaying)
                {
                    fx.Play();
                }
            }
        }

        /// <summary>
        /// Besides stopping the particles, always publishes a small dust effect 0.25 above target's
        /// position.
        /// </summary>
        public void StopEffect(GameObject target)
        {
            var fx = target.GetComponentInChildren<ParticleSystem>();
            if (fx != null)
            {
                fx.GetComponent<PositionFollower>().enabled = false;
                if (fx.isPlaying)
                {
                    fx.Stop();
                }
            }

            var effect = new ParticleVisualEffect(target.transform.position, new Vector3(0, 0.25f, 0), "DustEffect_small");
            _bus.Publish(new EffectMessage(this, effect));
        }

        public void OnPlayerEnterTrigger()
        {
            // Rewards reappear on entering only while waiting to be played; leaving always hides
            // them.
            if (currentState == GambleState.PrePlay)
            {
                ShowRewards();
            }
            
        }

        public void OnPlayerExitTrigger()
        {
            HideRewards();
        }

        public void Dispose()
        {
            foreach (var subscription in _tokens) subscription.Dispose();
            _tokens.Clear();
        }

        private string _lastState;
        /// <summary>
        /// "gambling" is reported while the gambler is neither Inactive nor Finished. "disappeared" is reported
        /// once, after a gambling report, when it turns Inactive or Finished. Both record the last reported
        /// state.
        /// </summary>
        public bool HasVisualState(string state)
        {
            var hasState = currentState != GambleState.Inactive && currentState != GambleState.Finished;

            switch (state)
            {
                case STATE_GAMBLING:
                    if (hasState) {_lastState = state;}
                    return hasState;                  
                case STATE_DISAPPEAR:
                    // Once "disappeared" has been reported, it returns false until a new
                    // "gambling" report re-arms it.
                    if (_lastState == STATE_GAMBLING && !hasState)
                    {
                        _lastState = state;
                        return true;
                    }
                    break;
            }

            return false;
        }

        public void AdvanceSimulation(ParkState state)
        {
        }

        public void UpdateSimulation()
        {
            // Runs on every simulation update, so the gambler reactivates when its cooldown ends
            // even without a data-change event.
            CheckState();
        }
        
        private void OnGambleTriggered(StartGambleMessage obj)
        {
            StartGambling();
        }

        private void OnParkSwitching(ParkSwitchingMessage obj)
        {
            // A park switch forces Inactive. CheckState then reactivates the gambler only for an
            // owner in the current instance.
            currentState = GambleState.Inactive;
        }

        private void OnGambleDataChanged(GambleDataChangedEvent obj)
        {
            CheckState();
        }

        private void CheckState()
        {
            // Only a gambler whose entity manager belongs to the current instance changes state
            // here.
            if (Owner != null && Owner.EntityManager == instanceManager.Current.EntityManager && _gambleManager != null)
            {
                // Leaves Inactive or Finished once the cooldown ends, and leaves Locked or First once the
                // first meeting no longer applies.
                if (_gambleManager.GambleActive() && (_currentState == GambleState.Inactive || _currentState == GambleState.Finished) ||
                    (currentState == GambleState.Locked || currentState == GambleState.First) && !_gambleManager.FirstGamble())
                {
                    currentState = GambleState.PrePlay;
                }
            }
        }
    }
}
