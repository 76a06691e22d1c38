/*
 * Singleton combat camera. Awake records the instance and hides it. Activate and DeActivate toggle
 * the object. ToggleSkillSelection sets the animator's "skillSelection" bool, which ChooseSkillUI
 * uses to switch between the skill list and target selection.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Modules.Inventory;
using UnityEngine;
namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
	public class CombatCam : MonoBehaviour, IGameCamera
	{
		public static CombatCam Instance { get; private set; }
		private Animator _animator;

		void Awake()
		{
			Instance = this;
			this.gameObject.SetActive(false);
			this._animator = this.GetComponent<Animator>();
		}

		public void Activate()
		{
			this.gameObject.SetActive(true);
		}

		public void DeActivate()
		{
			this.gameObject.SetActive(false);
		}

		public void ToggleSkillSelection(bool active)
		{
			this._animator.SetBool("skillSelection", active);
		}
	}
}
