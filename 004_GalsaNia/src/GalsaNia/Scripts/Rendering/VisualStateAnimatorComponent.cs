/*
 * Each frame copies whether the entity has the flag State onto the Animator bool AnimatorBool,
 * using a binding found in a parent during Start.
 */
using UnityEngine;


namespace GalsaNia.Scripts.Rendering
{
	/// <summary>
	/// Based on a simple bool-value set.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class VisualStateAnimatorComponent : MonoBehaviour
	{
		public string State;
		public string AnimatorBool;

		private IVisualGameEntityBinding _entityBinding;
		private Animator                 _animator;

		public VisualStateAnimatorComponent()
		{}

		public void Start()
		{
			_entityBinding = gameObject.GetComponentInParent<IVisualGameEntityBinding>();
			_animator      = gameObject.GetComponent<Animator>();
		}

		public void Update()
		{
			var shouldBeActive = _entityBinding.HasStateFlag(State);
			// The parameter is written only when it differs from the flag.
			if (_animator.GetBool(AnimatorBool) != shouldBeActive)
			{
				_animator.SetBool(AnimatorBool, shouldBeActive);
			}
		}
	}
}
