/*
 * Turns pointer clicks into entity selections while combat is active. It finds the
 * GameEntityComponent on the clicked object or one of its parents and passes that entity to the
 * input manager. Clicks outside combat, or on objects without such a component, are ignored.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Service;
using UnityEngine;
using UnityEngine.EventSystems;
namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
	public class CombatInputComponent : MonoBehaviour, IEventSystemHandler, IPointerClickHandler
	{
		private IInputManager _inputManager;
		private ICombatManager _combatManager;
		void Awake()
		{
			this._inputManager = ServiceLocator.Instance.GetService<IInputManager>();
			this._combatManager = ServiceLocator.Instance.GetService<ICombatManager>();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.pointerEnter != null && this._combatManager.CombatActive)
			{
				// GetComponentInParent checks the clicked object itself before its ancestors.
				GameEntityComponent entity = eventData.pointerEnter.GetComponentInParent<GameEntityComponent>();
				if (entity != null)
				{
					this._inputManager.InjectEntitySelected(entity.GameEntity);
				}
			}
		}
	}
}
