/*
 * Shows one combatant's icon, health bar and energy bar in the combat HUD. Setting Combatant
 * refreshes everything and hides the card when the value is null. Bus subscriptions, registered
 * for cleanup, keep the current amounts up to date on data changes and toggle the selection
 * highlight when skill selection opens or closes.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Services;
using System;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Core.Service;
namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
	public class CharacterInfoViewModel : ViewModelBehavior
	{
		public Image Icon;
		public Image SelectionHighlight;
		public ProgressBar HealthBar;
		public ProgressBar EnergyBar;
		private ICombatant _combatant;
		public ICombatant Combatant
		{
			get
			{
				return this._combatant;
			}
			set
			{
				this._combatant = value;
				this.Refresh();
			}
		}
		protected override void Init()
		{
			base.Init();
			base.AddSubscribtionForCleanup(this._bus.Subscribe<CombatantDataChangedMessage>(new Action<CombatantDataChangedMessage>(this.OnDataChanged)));
			base.AddSubscribtionForCleanup(this._bus.Subscribe<ToggleSkillSelectionUIMessage>(new Action<ToggleSkillSelectionUIMessage>(this.OnSelectSkill)));
		}

		private void OnSelectSkill(ToggleSkillSelectionUIMessage obj)
		{
			// Every card receives this message; only the card whose combatant matches a visible
			// selection turns the highlight and the "Selection" animator bool on, and all other
			// cards turn them off.
			this.SelectionHighlight.gameObject.SetActive(obj.Visible && obj.Combatant == this.Combatant);
			base.GetComponent<Animator>().SetBool("Selection", obj.Visible && obj.Combatant == this.Combatant);
		}
		private void OnDataChanged(CombatantDataChangedMessage obj)
		{
			// Only current amounts change here; the maximums are set in Refresh.
			if (obj.Combatant == this.Combatant)
			{
				this.HealthBar.CurrentAmount = obj.Combatant.Data.CurrentHealth;
				this.EnergyBar.CurrentAmount = obj.Combatant.CurrentEnergy;
			}
		}
		private void Refresh()
		{
			if (this.Combatant == null)
			{
				base.gameObject.SetActive(false);
				return;
			}
			base.gameObject.SetActive(true);

			this.Icon.sprite = IconUtils.GetIcon(Combatant.IconName);
			this.HealthBar.CurrentAmount = this.Combatant.Data.CurrentHealth;
			// The health maximum comes from the StatType.Health stat, while the energy maximum is
			// read from MaxEnergy.
			this.HealthBar.MaxAmount = this.Combatant.GetStat(StatType.Health);
			this.EnergyBar.CurrentAmount = this.Combatant.CurrentEnergy;
			this.EnergyBar.MaxAmount = this.Combatant.MaxEnergy;
		}
	}
}
