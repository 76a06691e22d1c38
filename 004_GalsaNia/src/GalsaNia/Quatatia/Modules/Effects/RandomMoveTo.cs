/*
 * Animates a UI element to a target and then removes it. With the drop animation it grows, hops
 * sideways while bouncing down, then follows a curved spline to the target; without it, it tweens
 * straight there. Both routes end in Shake, which pops and shrinks the element before
 * DestroyGameObject calls the callback and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Effects {
	
	public class RandomMoveTo : MonoBehaviour 
	{
		private Vector3 _target;

		private bool _shake;
		private OnMoveTargetReached _onTargetReached;

		/// <summary>
		/// Shared by all instances, it holds the last four offsets used, and the next drop avoids
		/// them; with at most four of eight excluded, at least four choices remain.
		/// </summary>
		private static Queue<float> _lastRandomOffsets = new Queue<float>(4);

		private float[] _randomOffsets = new float[]
		{
			-200,
			-160,
			-120,
			-80,

			80,
			120,
			160,
			200
		};

		public void StartMove(Vector3 target, bool useRandomXOffset, OnMoveTargetReached onTargetReached = null, bool showDropAnimation = true, bool shake = true)
		{
			_shake = shake;
			_onTargetReached = onTargetReached;

			_target = target;

			if(showDropAnimation)
			{
				LeanTween.scale(gameObject, new Vector3(1,1), 0.3f).setFrom(new Vector3(0.5f,0.5f)).setEase(LeanTweenType.linear);

				RectTransform rt = (RectTransform) gameObject.transform;

				float randomXOffset = 0;
				if(useRandomXOffset)
				{
					var possibleOffsets = _randomOffsets.Where(e => !_lastRandomOffsets.Contains(e));
                    randomXOffset = possibleOffsets.ElementAt(UnityEngine.Random.Range(0, possibleOffsets.Count()));
				}

				if(_lastRandomOffsets.Count >= 4)
				{
					_lastRandomOffsets.Dequeue();
				}
				_lastRandomOffsets.Enqueue(randomXOffset);

				// Only the horizontal tween continues the chain; the vertical bounce runs
				// alongside it for the same 0.8 seconds.
				LeanTween.moveX(rt, rt.anchoredPosition.x + randomXOffset, 0.8f).setOnComplete(OnScaleComplete);
				LeanTween.moveY(rt, rt.anchoredPosition.y - 150, 0.8f).setEase(LeanTweenType.easeOutBounce);
			}
			else
			{
				LeanTween.move(gameObject, _target, 0.75f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(Shake);
			}
		}

		private void OnScaleComplete()
		{
			Vector3 startPos = this.transform.position;

			// Start and target are doubled because LTSpline treats the end points as control
			// points; the middle point sits halfway, with up to 3 units of horizontal jitter.
			Vector3[] path = new Vector3[5];
			path[0] = startPos;
			path[1] = startPos; 
			Vector3 dir = (_target - startPos);
			for(int i=2;i<=2;i++)
			{
				Vector3 p = path[i-1] + (dir / 2);

				p.x += Random.Range(-3f,3f);

				path[i] = p;
			}
			path[3] = _target;
			path[4] = _target;
			
			LTSpline spline = new LTSpline( path );

			LeanTween.moveSpline(gameObject, spline.pts, 0.75f).setOrientToPath(false).setDelay(0.5f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(Shake);
		}
		
		private void Shake()
		{
			if(_shake)
			{
                iTween.ShakeRotation(gameObject, new Vector3(0f, 0f, 30f), 0.2f);
			}
			
			LeanTween.scale(gameObject, new Vector3(1.3f, 1.3f), 0.2f).setEase(LeanTweenType.easeOutBounce);
			// Starts 0.22 seconds in, just after the 0.2-second pop ends.
			LeanTween.scale(gameObject, new Vector3(0f, 0f), 0.1f).setEase(LeanTweenType.easeInQuad).setDelay(0.22f).setOnComplete(DestroyGameObject);
		}
		
		private void DestroyGameObject()
		{
			if(_onTargetReached != null)
			{
				_onTargetReached();
			}
			Destroy(gameObject);
		}
	}
}
