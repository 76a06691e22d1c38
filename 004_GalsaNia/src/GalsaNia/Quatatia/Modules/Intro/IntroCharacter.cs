/*
 * Makes an intro actor clickable and passes its input upward. Pointer clicks become a
 * CharacterClicked message, and animation events whose type property is "staging" become
 * OnStagingEvent; both are sent with SendMessageUpwards, so an ancestor such as IntroController
 * handles them. While enabled, the actor is registered as a listener with the
 * IAnimationEventHandler on its own object, if one exists.
 */
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using GalsaNia.Scripts.Animations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalsaNia.Quatatia.Modules.Intro
{
	public class IntroCharacter : MonoBehaviour, IAnimationEventListener, IPointerClickHandler
	{
		public AutoAnimationController Controller;
		public SlaveAutoAnimationController SlaveController;
		/// <summary>
		/// Key that IntroController uses to look up this character's animation resources when it
		/// initialises the controllers.
		/// </summary>
		public string EntityIdentifier;
		public Transform Arrow;

		private void OnEnable()
		{
			IAnimationEventHandler handler = gameObject.GetComponent<IAnimationEventHandler>();
			if (handler != null)
				handler.Register(this);
		}
		
		private void OnDisable()
		{
			IAnimationEventHandler handler = gameObject.GetComponent<IAnimationEventHandler>();
			if (handler != null)
				handler.UnRegister(this);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			gameObject.SendMessageUpwards("CharacterClicked", this);
		}

		public void OnAnimationEvent(AnimationEventConfig animationEventConfig)
		{
			var type = animationEventConfig.Properties.GetProperty("type", (string)null);
			if (type == "staging")
				gameObject.SendMessageUpwards("OnStagingEvent", this);
		}
	}
}
