/*
 * Factory contract that creates a visual element on a GameObject for an entity from a resource
 * pack and sprite name, with a flipped flag.
 */
using UnityEngine;
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Scripts.Rendering
{
	public interface IVisualElementFactory
	{
		void CreateVisualElement (GameObject gameObject, string resourcePack, bool flipped, string spriteName, GameEntity entity);
	}
}
