/*
 * World-space health bar over a combatant. It finds the combatant lazily through the parent
 * GameEntityComponent, turns to face the main camera every frame, and refreshes the bar only when
 * current health changes. Once a tween reaches 1 while health is zero, it hides itself.
 */
using GalsaNia.Quatatia.Modules.Combat.Stats;
using UnityEngine;
namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
	public class CombatantHealthBar : MonoBehaviour
	{
		public ProgressBar ProgressBar;
		
		private GameEntityComponent _entityComponent;
		private ICombatant _combatant;
		/// <summary>
		/// The parent lookup is cached once found and retried on each access while it is still
		/// null.
		/// </summary>
		private GameEntityComponent _ensuredEntityComponent
		{
			get
			{
				if (this._entityComponent == null)
				{
					this._entityComponent = this.GetComponentInParent<GameEntityComponent>();
				}

				return this._entityComponent;
			}
		}

		private ICombatant _ensuredCombatant
		{
			get
			{
				if (this._combatant == null && this._ensuredEntityComponent != null)
				{
					this._combatant = this._entityComponent.GameEntity.GetModule<ICombatant>();
				}

				return this._combatant;
			}
		}
		/// <summary>
		/// Starts at 0, so a combatant already at zero health does not trigger the first
		/// UpdateHealthBar call.
		/// </summary>
		private int _lastHealth;

		private void Awake()
		{
			this.ProgressBar.Color = Color.red;
			this.ProgressBar.OnTween += OnTween;
		}

		private void OnTween(float value)
		{
			// Hiding happens only after the tween reports value 1, so the bar animates down before
			// it disappears.
			if (value == 1f && this._ensuredCombatant != null && this._ensuredCombatant.Data.CurrentHealth == 0)
			{
				this.gameObject.SetActive(false);
			}
		}

		private void Update()
		{
			// Billboards the bar by matching its forward and up directions to the main camera's
			// rotation.
			this.transform.LookAt(this.transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);

			// Update when needed.
			if (this._ensuredCombatant != null && this._lastHealth != this._ensuredCombatant.Data.CurrentHealth)
			{
				this.UpdateHealthBar();
			}
		}

		private void UpdateHealthBar()
		{
			this._lastHealth = this._ensuredCombatant.Data.CurrentHealth;
			this.ProgressBar.MaxAmount = this._ensuredCombatant.Data.MaxHealth;
			this.ProgressBar.CurrentAmount = this._ensuredCombatant.Data.CurrentHealth;
		}
	}
}
