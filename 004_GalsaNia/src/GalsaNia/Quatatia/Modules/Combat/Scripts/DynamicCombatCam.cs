/*
 * Stages short cinematic shots during combat actions. Each Stage method turns off CombatCam and
 * cancels running tweens on this object. It then moves back from position along the direction to
 * lookAtPosition by distance, adds a fixed offset, aims at the target, becomes active, and may
 * start a 10-second tween. DeActivate reverses this: it stops tweens, hides this camera,
 * reactivates CombatCam and plays its "CombatIdle" state.
 */
using UnityEngine;
namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
	// Dynamic combat camera that interacts around combat scenes and activates to events that happen in combat.
	public class DynamicCombatCam : MonoBehaviour
	{
		public static DynamicCombatCam Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
			this.gameObject.SetActive(false);
		}

		public void StageMeleeAttack(Vector3 position, Vector3 lookAtPosition, float distance)
		{
			CombatCam.Instance.DeActivate();

			// LeanTween
			LeanTween.cancel(this.gameObject);

			var dir = (lookAtPosition - position).normalized;
			// For example, position (0,0,0), lookAt (0,0,4) and distance 3 give dir (0,0,1) and
			// target (0,0,-3)+(0,2,-2) = (0,2,-5).
			var target = position - dir * distance + new Vector3(0f, 2f, -2f);
			this.transform.position = target;
			this.transform.LookAt(lookAtPosition);
			this.gameObject.SetActive(true);

			// Orbits 20 degrees around the vertical axis through the look-at point over 10
			// seconds.
			LeanTween.rotateAround(this.gameObject, Vector3.up, 20f, 10f).setPoint(lookAtPosition).setEase(LeanTweenType.easeOutCubic);
		}

		public void StageItemUsage(Vector3 position, Vector3 lookAtPosition, float distance)
		{
			CombatCam.Instance.DeActivate();

			// LeanTween
			LeanTween.cancel(this.gameObject);

			var dir = (lookAtPosition - position).normalized;
			var target = position - dir * distance + new Vector3(0f, 2f, 1f);
			this.transform.position = target;
			this.transform.LookAt(lookAtPosition);
			this.gameObject.SetActive(true);

			// Moving toward the target and tilting about the local x axis run together, both over
			// 10 seconds.
			LeanTween.move(this.gameObject, lookAtPosition, 10f).setEase(LeanTweenType.easeOutSine);
			LeanTween.rotateAroundLocal(this.gameObject, Vector3.right, -30f, 10f).setPoint(lookAtPosition).setEase(LeanTweenType.easeOutCubic);

		}

		public void StageMagicUsage(Vector3 position, Vector3 lookAtPosition, float distance)
		{
			CombatCam.Instance.DeActivate();

			// LeanTween
			LeanTween.cancel(this.gameObject);

			var dir = (lookAtPosition - position).normalized;
			var target = position - dir * distance + new Vector3(0f, 2f, 1f);
			this.transform.position = target;
			this.transform.LookAt(lookAtPosition);
			this.gameObject.SetActive(true);

			// The orbit direction depends on whether the target lies at lower z than the source,
			// so the swing sense differs between the two sides.
			float rot = lookAtPosition.z < position.z ? 30 : -30;

			LeanTween.rotateAround(this.gameObject, Vector3.up, rot, 10f).setPoint(lookAtPosition).setEase(LeanTweenType.easeOutCubic);
		}
		public void StateMagicEffect(Vector3 position, Vector3 lookAtPosition, float distance)
		{
			CombatCam.Instance.DeActivate();

			// LeanTween
			LeanTween.cancel(this.gameObject);

			var dir = (lookAtPosition - position).normalized;
			// The offset's z is 0, and no tween is started, so this shot stays still.
			var target = position - dir * distance + new Vector3(1f,1.5f);
			this.transform.position = target;
			this.transform.LookAt(lookAtPosition);
			this.gameObject.SetActive(true);
		}

		public void DeActivate()
		{
			LeanTween.cancel(this.gameObject);
			this.gameObject.SetActive(false);
			CombatCam.Instance.Activate();
			// Playing "CombatIdle" directly puts the main combat camera's animator back into that
			// state.
			CombatCam.Instance.GetComponent<Animator>().Play("CombatIdle");
		}
	}
}
