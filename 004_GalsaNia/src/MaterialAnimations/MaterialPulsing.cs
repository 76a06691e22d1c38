/*
 * Each frame sets the material color named by Value to a blend of StartValue and EndValue,
 * weighted by the curve factor.
 */
using UnityEngine;

namespace MaterialAnimations
{
	public class MaterialPulsing : MaterialAnimator
	{
		[SerializeField]
		protected Color StartValue;
		[SerializeField]
		protected Color EndValue;
		
		protected override void Update ()
		{    
			TheMaterial.SetColor(Value, Color.Lerp(StartValue, EndValue, GetFactor(CurrentTimer)));
			CurrentTimer += Time.deltaTime;
		}
		
	}
}
