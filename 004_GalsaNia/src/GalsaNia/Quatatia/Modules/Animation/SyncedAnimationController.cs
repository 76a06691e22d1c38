/*
 * MonoBehaviour that drives every AutoAnimationController beneath its GameObject as one group, or
 * a single one chosen by index. Init must run first: it initializes the controllers, links itself
 * to the entity's SyncedAnimationModule and applies the renderer state's visual state and
 * animation. Group playback first requests the animation from each controller, then a coroutine
 * waits until none is still loading before starting them all in the same frame.
 */
namespace GalsaNia.Quatatia.Modules.Animation
{
    using System.Collections.Generic;
    using System.Linq;
    using GalsaNia.Core.Service;
    using GalsaNia.Core.Game.Entities;
    using GalsaNia.Animations;
    using System.Collections;
    using UnityEngine;


    public class SyncedAnimationController : MonoBehaviour
    {
        /// <summary>
        /// Null until InitControllers runs.
        /// </summary>
        private IEnumerable<AutoAnimationController> _controllers;
        private List<AutoAnimationPlaybackItem> _loadingAnimations;
        private string currentAnimation;
        
        private Coroutine _waitForLoadAndPlayRoutine;
        public int? ControllerIndexSelection = null;

        public void Init(GameEntity entity)
        {
            InitControllers();
            SyncedAnimationModule module;
            if (entity.HasModule<SyncedAnimationModule>())
            {
                module = entity.GetModule<SyncedAnimationModule>();
            }
            else
            {
                module = new SyncedAnimationModule();
                entity.AddModule(module);
            }
            module.Controller = this;

            // The visual state is applied before the animation, and the animation gets the state's
            // NextState as its completion state.
            MeshRenderInfo info = (entity.Renderer as MeshRenderModule).GetStateInfo(entity.Renderer.State);

            if ((info != null) && (info.VisualState != null) && (info.VisualState != string.Empty))
            {
                module.SetVisualState(info.VisualState);
            }

            if ((info != null) && (info.Animation != null) && (info.Animation != string.Empty))
            {
                module.PlayAnimation(info.Animation, info.NextState);
            }
        }

        public void OnDestroy()
        {
            this._controllers = null;
            if (_loadingAnimations != null)
            {
                _loadingAnimations.Clear();
            }
        }

        public void InitControllers()
        {
            AnimationRepository repository = ServiceLocator.Instance.GetService<AnimationRepository>();
            // Each controller gets the player found in its own hierarchy and a resource provider
            // looked up by its GameObject's name.
            _controllers = GetComponentsInChildren<AutoAnimationController>();
            foreach (AutoAnimationController controller in _controllers)
            {
                if (controller != null)
                {
                    GameObject character = controller.gameObject;
                    controller.Initialize(character.GetComponentInChildren<SimpleMecanimAnimationPlayer>(), repository.GetAnimationResourceProvider(character.name), new SimpleAutoAnimationFilter());
                }
            }
        }

        /// <summary>
        /// A null or negative index addresses all controllers, and an index at or past the count
        /// does nothing. For example, with two controllers 1 selects the second, 5 selects none and
        /// -1 selects both.
        /// </summary>
        public void SetVisualState(string state, int? controllerIndex = null)
        {
            if (controllerIndex.HasValue && controllerIndex.Value > -1)
            {
                var controller = controllerIndex.Value < _controllers.Count() ? _controllers.ElementAt(controllerIndex.Value) : null;
                if (controller != null)
                {
                    controller.SetVisualState(state, (AnimationCompleteCallback)null, false);
                }
            }
            else
            {
                foreach (AutoAnimationController controller in _controllers)
                {
                    controller.SetVisualState(state, (AnimationCompleteCallback)null, false);
                }
            }
        }

        public void PlayAnimation(string animation, AnimationCompleteCallback callback = null, bool immediately = true, int? controllerIndex = null)
        {
            // A group playback still waiting for loading is cancelled, so only the latest request
            // starts.
            if (this._waitForLoadAndPlayRoutine != null)
            {
                StopCoroutine(this._waitForLoadAndPlayRoutine);
            }
            if (controllerIndex.HasValue && controllerIndex.Value > -1)
            {
                var controller = controllerIndex.Value < _controllers.Count() ? _controllers.ElementAt(controllerIndex.Value) : null;
                if (controller != null)
                {
                    // A single controller plays at once without waiting for loading.
                    controller.PlayAnimation(animation, callback, immediately);
                }
            }
            else
            {
                currentAnimation = animation;
                // One playback item per controller; these are what the coroutine polls.
                _loadingAnimations = new List<AutoAnimationPlaybackItem>();
                foreach (AutoAnimationController controller in _controllers)
                {
                    AutoAnimationPlaybackItem autoAnimationPlaybackItem = controller.GetAnimation(animation);
                    _loadingAnimations.Add(autoAnimationPlaybackItem);
                }
                this._waitForLoadAndPlayRoutine = StartCoroutine(WaitForLoadAndPlay(callback, true));
            }
        }

        /// <summary>
        /// Polls once per frame and always yields at least one frame, even when nothing is loading.
        /// currentAnimation is read after the wait, and a newer request stops this coroutine first.
        /// </summary>
        private IEnumerator WaitForLoadAndPlay(AnimationCompleteCallback callback = null, bool immediately = true)
        {
            bool loading = true;
            while (loading)
            {
                loading = false;
                foreach (var item in _loadingAnimations)
                {
                    if (item.State == AutoAnimationPlaybackState.Loading)
                    {
                        loading = true;
                    }
                }
                yield return null;
            }
            foreach (AutoAnimationController controller in _controllers)
            {
                controller.PlayAnimation(currentAnimation, callback, immediately);
                // Only the first controller receives the callback, so it fires once for the group
                // rather than once per controller.
                callback = null;
            }
            yield return null;
        }
    }
}
