/*
 * Animation event handler tied to a settable GameEntity: it takes an event string and registers or
 * unregisters IAnimationEventListener instances.
 */
using UnityEngine;
using GalsaNia.Animations.Config;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Scripts.Animations
{
	public interface IAnimationEventHandler
	{
		GameEntity Entity { get; set; }
		
		void SetAnimationEvent (string eventstring);
		void Register(IAnimationEventListener listener);
		void UnRegister(IAnimationEventListener listener);
	}
}
