/*
 * Run cancels any tweens on the object, snaps it to StartScale and tweens it uniformly to
 * TargetScale; TweenComplete fires once and is then cleared, so it must be set again before each
 * Run.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects {
	public class ScaleToEffect : MonoBehaviour 
	{
		
		public float StartScale;
		public float TargetScale = 1f;

		public OnTweenCompleteDelegate TweenComplete;

		public void Run(float time, LeanTweenType easeType)
		{
			LeanTween.cancel(gameObject);

			gameObject.transform.localScale = new Vector3(StartScale, StartScale, StartScale);

			LeanTween.scale(gameObject, new Vector3(TargetScale, TargetScale, TargetScale), time).setEase(easeType).onComplete = OnComplete;
		}

		private void OnComplete()
		{
			if(TweenComplete != null)
			{
				TweenComplete();

				TweenComplete = null;
			}
		}

		public delegate void OnTweenCompleteDelegate();
	}
}
