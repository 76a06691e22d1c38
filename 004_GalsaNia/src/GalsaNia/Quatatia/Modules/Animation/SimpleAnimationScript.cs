/*
 * On Start, initializes the inspector-assigned controller with its player, resources and a new
 * filter, logging before and after, then sets the fightIdle visual state without a callback.
 */
namespace GalsaNia.Quatatia.Modules.Animation
{
    using GalsaNia.Animations;
    using UnityEngine;

    public class SimpleAnimationScript : MonoBehaviour
    {
        public AutoAnimationController Controller;
        public SimpleMecanimAnimationPlayer Player;
        public SimpleAnimationResourceProvider Resources;

        private void Start()
        {
            Debug.logger.LogWarning("Animscript", "Init AAC");
            Controller.Initialize(Player, Resources, new SimpleAutoAnimationFilter());
            Debug.logger.LogWarning("Animscript", "AAC Initialized");
            Controller.SetVisualState("fightIdle", (AnimationCompleteCallback)null, false);
        }
    }
}
