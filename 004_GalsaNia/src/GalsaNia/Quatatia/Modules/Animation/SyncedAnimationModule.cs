/*
 * Entity module that forwards animation and visual-state requests to a SyncedAnimationController,
 * optionally for one controller index. On completion it moves the owner's mesh renderer on to the
 * state's NextState. SyncedAnimationController.Init assigns Controller, and until then
 * SetVisualState does nothing.
 */
namespace GalsaNia.Quatatia.Modules.Animation
{
    using GalsaNia.Animations;
    using GalsaNia.Core.Game.Entities;

    public class SyncedAnimationModule : IGameEntityModule
    {
        private SyncedAnimationController _controller;

        /// <summary>
        /// Incremented on construction and decremented only in the finalizer.
        /// </summary>
        public static int InstanceCount;

        public SyncedAnimationModule()
        {
            InstanceCount++;
        }

        private GameEntity _owner;
        public GameEntity Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public SyncedAnimationController Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        ~SyncedAnimationModule()
        {
            InstanceCount--;
        }

        /// <summary>
        /// A non-null animationCompleteState only switches on OnAnimationComplete; its text is not
        /// used. abortAnimation is passed as the controller's immediately argument.
        /// </summary>
        public void PlayAnimation(string animName, string animationCompleteState = null, bool abortAnimation = false, int? controllerIndex = null)
        {
            if (animationCompleteState == null)
            {
                _controller.PlayAnimation(animName, null, abortAnimation, controllerIndex);
            }
            else
            {
                _controller.PlayAnimation(animName, OnAnimationComplete, abortAnimation, controllerIndex);
            }
        }

        /// <summary>
        /// Hands the caller's callback straight to the controller, with no renderer-state chaining.
        /// </summary>
        public void PlayAnimation(string animName, AnimationCompleteCallback callback = null, bool abortAnimation = false, int? controllerIndex = null)
        {
            _controller.PlayAnimation(animName, callback, abortAnimation, controllerIndex);
        }

        public void SetVisualState(string visualStateName, int? controllerIndex = null)
        {
            if (_controller == null)
            {
                return;
            }
            _controller.SetVisualState(visualStateName, controllerIndex);
        }

        /// <summary>
        /// Sets NextState on all controllers, since no index is passed. A missing owner, renderer
        /// or state info stops silently.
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
    }
}
