/*
 * Visual effect that adds a parent Transform setter and its EffectLayer.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects.Interfaces
{
    public interface IVisualEffect : IEffect
    {
		void SetParent (Transform parent);
		EffectLayer Layer { get; }
    }
}
