/*
 * Drives the rod's cast. Awake records the bait's local start position. Cast first turns off the
 * rod's animator and animation components, then moves the bait to an offset from TargetPosition
 * and reports the end through OnCastComplete. In play mode this runs over frames through a
 * coroutine and a LeanTween move. Outside play mode the bait is placed at once and OnCastComplete
 * is not called. A "staging" animation event triggers Cast, and Reset puts the bait back and turns
 * the animations on again.
 */
using System;
using System.Collections;

using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using GalsaNia.Core.Messages;
using GalsaNia.Scripts.Animations;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Fishing.Scripts
{
	public class FishingRod : MonoBehaviour, IAnimationEventListener
	{
		private const string ANIMATION_EVENT_FOR_MANUAL_ACTIVATION = "staging";

		public Transform Bait;

		private Vector3 _baitOrigin;

		public Vector3 TargetPosition;

		private Coroutine _castRoutine;

		private EnsuredService<IMessageBus> _messageBus = new EnsuredService<IMessageBus>();

		public Action OnCastComplete;

		public void Awake()
		{
			Init();
		}

		public void Init()
		{
			_baitOrigin = Bait.transform.localPosition;
		}

		public void Reset()
		{
			Bait.transform.localPosition = _baitOrigin;
			EnableAnimations(true);
		}

		public void EnableAnimations(bool enableValue)
		{
			GetComponent<Animator>().enabled = enableValue;
			GetComponent<SlaveAutoAnimationController>().enabled = enableValue;
			GetComponent<SimpleMecanimAnimationPlayer>().enabled = enableValue;
		}

		public void ResetBait()
		{
			Bait.transform.localPosition = _baitOrigin;
		}

		private void ThrowBait()
		{
			Vector3 vector = TargetPosition + new Vector3(0.5f, -0.7f, -0.5f);
			if (Application.isPlaying)
			{
				// Only this tweened path calls CastComplete, when the 0.2 move ends.
				LeanTween.move(Bait.gameObject, vector, 0.2f).onComplete += CastComplete;
				LeanTween.rotateLocal(Bait.gameObject, Vector3.zero, 0.2f);
			}
			else
			{
				Bait.gameObject.transform.position = vector;
				Bait.transform.localRotation = new Quaternion
				{
					eulerAngles = Vector3.zero
				};
			}
			ParticleVisualEffect visualEffect = new ParticleVisualEffect(vector, Vector3.zero, "WaterDrop", null);
			// The water-drop effect is published only when the message bus service is available.
			if (_messageBus.Service != null)
			{
				_messageBus.Service.Publish(new EffectMessage(this, visualEffect));
			}
		}

		private void CastComplete()
		{
			if (OnCastComplete != null)
			{
				OnCastComplete();
			}
		}

		public void Cast()
		{
			if (Application.isPlaying)
			{
				// A cast that is still waiting in the coroutine is not started a second time.
				if (_castRoutine == null)
				{
					_castRoutine = StartCoroutine(DelayedCast());
				}
			}
			else
			{
				EnableAnimations(false);
				ThrowBait();
			}
		}

		private IEnumerator DelayedCast()
		{
			// Animations are turned off at one frame end, and the bait is thrown at the next.
			yield return new WaitForEndOfFrame();
			EnableAnimations(false);
			yield return new WaitForEndOfFrame();
			ThrowBait();
			_castRoutine = null;
		}

		public void OnAnimationEvent(AnimationEventConfig animationEventConfig)
		{
			Debug.Log("AnimationTriggered:" + animationEventConfig.Properties.GetProperty<string>("type"));
			if (animationEventConfig.Properties.GetProperty<string>("type") == "staging")
			{
				Cast();
			}
		}
	}
}
