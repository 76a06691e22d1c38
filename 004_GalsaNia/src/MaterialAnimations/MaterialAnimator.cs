/*
 * Base class for components that drive a material property from a curve. Awake takes the
 * renderer's own material instance, which OnDestroy destroys, and may start the timer at a random
 * point within Duration. Subclasses call GetFactor and then advance CurrentTimer in Update.
 */
using System;
using UnityEngine;

namespace MaterialAnimations
{
	[RequireComponent(typeof (Renderer))]
	public abstract class MaterialAnimator : MonoBehaviour
	{
		[SerializeField]
		protected AnimationCurve Curve;
		[SerializeField]
		protected float Duration;
		[SerializeField]
		protected string Value;
		[SerializeField]
		protected bool StartRandom;
		[SerializeField]
		protected AnimationType TypeOfAnimation;

		protected Material TheMaterial;
		protected float CurrentTimer;

		protected virtual void Awake ()
		{
			TheMaterial = GetComponent<Renderer>().material;
			if (StartRandom)
			{
				var r = new System.Random();
				CurrentTimer = (float) r.NextDouble()*Duration;
			}
		}

		protected virtual void OnDestroy ()
		{
			Destroy (TheMaterial);
		}

		protected abstract void Update ();

		/// <summary>
		/// Loop and Ping write the wrapped timer back into CurrentTimer. With Duration 2 and a
		/// timer of 3, Ping gives progress 1 - (3 - 2) / 2 = 0.5, halfway back down the curve.
		/// </summary>
		protected virtual float GetFactor(float time)
		{
			switch (TypeOfAnimation)
			{
				case AnimationType.Loop:
					CurrentTimer = CurrentTimer%Duration;
					return Curve.Evaluate(CurrentTimer/Duration);
				case AnimationType.Ping:
					CurrentTimer = CurrentTimer%(Duration*2);
					float progress = CurrentTimer < Duration ? CurrentTimer/Duration : 1f - ((CurrentTimer - Duration)/Duration);
					return Curve.Evaluate(progress);
				case AnimationType.Once:
					return Curve.Evaluate(Mathf.Clamp01(CurrentTimer/Duration));
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		
	}
}
