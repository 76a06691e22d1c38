/*
 * Listener contract that receives animation events as AnimationEventConfig values.
 */
using UnityEngine;
using GalsaNia.Animations.Config;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Scripts.Animations
{	
	public interface IAnimationEventListener
	{
		void OnAnimationEvent (AnimationEventConfig animationEventConfig);
	}
}
