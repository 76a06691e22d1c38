/*
 * Factory contract that creates a component on a GameObject for a GameEntity from a
 * GameObjectComponentRef.
 */
using UnityEngine;
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Scripts.Rendering
{
	public interface IComponentFactory
	{
		void CreateComponent (GameObject gameObject, GameEntity entity, GameObjectComponentRef componentref);
	}
}
