/*
 * Each frame sets the main texture offset to Speed scaled by the curve factor, then advances the
 * timer.
 */
using UnityEngine;

namespace MaterialAnimations
{
	public class MaterialTextureOffset : MaterialAnimator
	{
		[SerializeField]
		protected Vector2 Speed;
		
		protected override void Update ()
		{
			float factor = GetFactor(CurrentTimer);
			TheMaterial.mainTextureOffset = Speed*factor;
			CurrentTimer += Time.deltaTime;
		}
		
	}
}
