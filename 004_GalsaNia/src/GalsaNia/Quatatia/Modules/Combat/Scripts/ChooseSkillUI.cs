/*
 * Runs the action menu for the acting combatant. A ToggleSkillSelectionUIMessage shows or hides
 * it. When shown, it stores the combatant and the completion callback, lists the combatant's
 * skills plus a synthetic "choose item" entry, and highlights the combatant with a particle
 * effect. Picking a skill checks energy, then switches input to target selection. Confirming a
 * target reports the item and skill use to the combat manager, calls the callback and removes the
 * effect. The item entry opens a popup whose choice returns through OnItemSelected with that
 * item's skill.
 */
using GalsaNia.Core.Game.Input;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Combat.Notifications;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Quatatia.Modules.Combat.Notifications;
using GalsaNia.Quatatia.Modules.Combat.Stats;
namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
	public class ChooseSkillUI : ViewModelBehavior
	{
		public Button ButtonCancel;
		public Text ActionText;
		public GameObject SkillsRoot;
		public SwipeListConfig SkillConfig;
		private SwipeListContentProvider<SkillSelectionViewModel, ICombatSkill> _skillListContentProvider;
		private ICombatant _combatant;
		private OnSkillAndTargetSelected _callback;
		private IUserProduct _selectedItem;
		private ICombatManager _combatManager;
		private IInventoryManager _inventory;
		private IInputManager _input;
		/// <summary>
		/// A pseudo-skill with no actions. OnSkillSelected recognises it by reference and opens the
		/// item popup instead of target selection.
		/// </summary>
		private VOCombatSkill _chooseItemSkill = new VOCombatSkill
		{
			Id = (MongoId)"choose_item",
			Actions = new Skills.Actions.ISkillAction[0],
			AlternativeIcon = "icon_use_item"
		};
		private ParticleVisualEffect _selectionFx;

		protected override void registerServices()
		{
			base.registerServices();
			this._combatManager = this._serviceLocator.GetService<ICombatManager>();
			this._inventory = this._serviceLocator.GetService<IInventoryManager>();
			this._input = this._serviceLocator.GetService<IInputManager>();
		}
		public override void OnAwake()
		{
			base.OnAwake();
			this._bus.Subscribe<ToggleSkillSelectionUIMessage>(new Action<ToggleSkillSelectionUIMessage>(this.OnChooseSkill));
			// The subscription is made before the object hides itself, so OnChooseSkill can
			// activate it again.
			base.gameObject.SetActive(false);
		}
		public void ShowSkills(bool show)
		{
			this.SkillConfig.gameObject.SetActive(show);
			if (show)
			{
				// This relies on OnChooseSkill having created the provider and stored the
				// combatant; the item entry is appended after the combatant's own skills.
				this._skillListContentProvider.UpdateData(this._combatant.GetSkills().Concat(new[] { _chooseItemSkill }), false);
				this.SkillConfig.UpdateDataProvider(this._skillListContentProvider);
			}
		}

		public void OnItemSelected(IUserProduct product, ICombatSkill skill)
		{
			// The item stays selected until a target is confirmed; cancelling, a failed energy
			// check or reopening the menu clears it.
			this._selectedItem = product;
			this.OnSkillSelected(skill);
		}

		public void OnSkillSelected(ICombatSkill skill)
		{
			if (skill == _chooseItemSkill)
			{
				this._bus.Publish<ShowPopupMessage>(new ShowPopupMessage(this, new NotificationConfig(typeof(ChooseCombatItemNotification), new NotificationButton[0], new ChooseCombatItemNotificationData
				{
					OnItemSelected = this.OnItemSelected
				})));
				return;
			}

			// For example, with 3 energy and a skill costing 5, a popup is shown, any chosen item
			// is dropped and the menu stays on skill selection.
			if (this._combatant.CurrentEnergy < skill.Costs)
			{
				this._bus.Publish<ShowPopupMessage>(new ShowTextMessage(this, Loca.Get("popup_skill_insufficient_energy_text"), Loca.Get("popup_skill_insufficient_energy_title"), skill.GetIcon(), null, false, null));
				this._selectedItem = null;

				return;
			}

			this._input.StartInputMode(new ChooseSkillTargetInputMode(skill, this._combatant, new OnSkillAndTargetSelected(this.OnTargetConfirmed)));
			// Switches the menu to target mode: the cancel button appears, the "choose target"
			// text is set, the skill list is hidden and the camera animator leaves skill
			// selection.
			this.UpdateMenuState(false);
		}

		private void OnTargetConfirmed(ICombatSkill skill, ICombatant target)
		{
			// An item is reported only when the skill came through the item popup.
			if (this._selectedItem != null)
			{
				this._combatManager.ItemUsed(this._selectedItem);
			}
			this._combatManager.SkillUsed(skill, this._combatant);
			// The callback from the opening message runs after the combat manager has been told
			// about the skill.
			this._callback(skill, target);
			if (this._selectionFx != null)
			{
				this._selectionFx.DelayedRemove(0f);
				this._selectionFx = null;
			}
		}
		public void CancelTargetSelection()
		{
			this._selectedItem = null;
			this._input.StopInputMode();
			this.UpdateMenuState(true);
			// The highlight is added again only if the effect was already removed; the
			// _selectionFx check stops a second effect from stacking.
			this.HighlightActiveCombatant();
		}
		private void OnChooseSkill(ToggleSkillSelectionUIMessage obj)
		{
			base.gameObject.SetActive(obj.Visible);
			if (obj.Visible)
			{
				if (this._skillListContentProvider == null)
				{
					this._skillListContentProvider = new SwipeListContentProvider<SkillSelectionViewModel, ICombatSkill>(this.SkillConfig)
					{
						UpdateDelegate = new SwipeListContentProvider<SkillSelectionViewModel, ICombatSkill>.UpdateViewModel(this.OnUpdateSkill),
						ResetDelegate = new SwipeListContentProvider<SkillSelectionViewModel, ICombatSkill>.ResetViewModel(this.OnResetSkill)
					};
				}
				this._combatant = obj.Combatant;
				this._callback = obj.OnSelectionDone;
				this.UpdateMenuState(true);
				this.ShowSkills(true);
				this._selectedItem = null;
				this.HighlightActiveCombatant();
			}
		}

		private void UpdateMenuState(bool skillSelection)
		{
			this.ButtonCancel.gameObject.SetActive(!skillSelection);
			this.ActionText.text = skillSelection ? Loca.Get("choose_action_text") : Loca.Get("choose_target_text");
			this.SkillsRoot.SetActive(skillSelection);

			CombatCam.Instance.ToggleSkillSelection(skillSelection);
		}

		private void HighlightActiveCombatant()
		{
			MeshRenderModule renderer = (MeshRenderModule)this._combatant.Owner.Renderer;
			if (renderer != null && this._selectionFx == null)
			{
				// The effect is placed at the combatant model's position, lifted 0.03 units.
				this._selectionFx = new ParticleVisualEffect(renderer.PrefabInstance.transform.position, new Vector3(0f, 0.03f, 0f), "CombatCharacterSelectionEffect", null);
				this._bus.Publish<EffectMessage>(new EffectMessage(this, this._selectionFx));
			}
		}

		private void OnResetSkill(SkillSelectionViewModel comp, int index)
		{
			// Recycled rows are cleared with nulls so they show no skill or combatant.
			comp.SetData(null, null);
		}
		private void OnUpdateSkill(SkillSelectionViewModel comp, ICombatSkill data, int index)
		{
			comp.SetData(data, this._combatant);
		}
	}
}
