/*
 * Implements IAnimationEventHandler with no behavior: it stores Entity but ignores events and
 * listener registration.
 */
using GalsaNia.Core.Game.Entities;
using UnityEngine;

namespace GalsaNia.Scripts.Animations {

	public class AnimationEventHandlerDummy : MonoBehaviour, IAnimationEventHandler {
		public GameEntity Entity { get; set; }
		public void SetAnimationEvent(string eventstring) {}
		public void Register(IAnimationEventListener listener){}
		public void UnRegister(IAnimationEventListener listener){}
	}
}
