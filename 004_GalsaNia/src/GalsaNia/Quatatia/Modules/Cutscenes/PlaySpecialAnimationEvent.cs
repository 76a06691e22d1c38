/*
 * Cutscene actor action that plays a named special animation. Outside play mode, it samples the
 * preview clip at the running time so the timeline can be scrubbed. In play mode, Trigger sets up
 * the actor's AutoAnimationController and asks it to play AnimationName.
 */
using CinemaDirector;
using GalsaNia.Core.Service;
using GalsaNia.Animations;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cutscenes
{
    [CutsceneItem("Studio Tools", "Play Special Animation", new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem })]
	public class PlaySpecialAnimationEvent : CinemaActorAction
	{
        public AnimationClip PreviewAnimation;
        public string AnimationName;
        public string GameEntityIdentifier;
        public float TransitionDuration;

        private GameObject _actor;
        private Vector3 _startPosition;
        private SimpleAnimationResourceProvider _resourceProvider;
        private AnimationRepository _animationRepository;

        // Fetches the AnimationRepository service only in play mode and only once an actor has
        // been recorded, and keeps it for later calls.
        private void UpdateResourceProvider()
        {
            if (_actor == null)
            {
                return;
            }
            if (Application.isPlaying && _animationRepository == null)
            {
                _animationRepository = ServiceLocator.Instance.GetService<AnimationRepository>();
            }
        }

        // Records the actor on every tick. Sampling happens only outside play mode, and
        // PreviewAnimation must be set for it.
        public override void UpdateTime(GameObject Actor, float runningTime, float deltaTime)
        {
            _actor = Actor;
            if (Application.isPlaying)
            {
                return;
            }
            PreviewAnimation.SampleAnimation(Actor, runningTime);
        }

        public override void End(GameObject Actor)
        {
        }


        public override void Trigger(GameObject Actor)
        {
            _actor = Actor;
            if (_actor != null)
            {
                // The actor must carry an AutoAnimationController.
                var component = _actor.GetComponent<AutoAnimationController>();

                UpdateResourceProvider();

                if (Application.isPlaying)
                {
                    var player = _actor.GetComponent<IAnimationPlayer>();
                    var provider = _actor.GetComponent<IAnimationResourceProvider>();
                    // An IAnimationResourceProvider on the actor takes priority; otherwise one is
                    // looked up in the repository by GameEntityIdentifier. Each Trigger
                    // re-initializes the controller with a new filter before it plays.
                    if (provider != null)
                    {
                        component.Initialize(player, provider, new SimpleAutoAnimationFilter());
                        component.PlayAnimation(AnimationName);
                    }
                    else
                    {
                        provider = _animationRepository.GetAnimationResourceProvider(GameEntityIdentifier);
                        component.Initialize(player, provider, new SimpleAutoAnimationFilter());
                        component.PlayAnimation(AnimationName);
                    }
                }
            }
		}
	}
}
