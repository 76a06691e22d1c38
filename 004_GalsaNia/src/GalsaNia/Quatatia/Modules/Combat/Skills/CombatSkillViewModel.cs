/*
 * Shows one combat skill in a UI panel: its name, icon, energy cost, a list of its actions, the
 * equipment types it accepts and its target type. SetData stores the skill and an optional action
 * limit, then Refresh rebuilds every bound widget from that skill. The two list providers are
 * created on the first refresh and reused afterwards, and each one forwards its items to a child
 * view model through the Update delegates. Setting a null skill hides the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Combat.Equipment;

namespace GalsaNia.Quatatia.Modules.Combat.Skills {
	public class CombatSkillViewModel : ViewModelBehavior {
		public ICombatSkill Skill { get; private set; }
		public Text Name;
		public Image Icon;
		public Image TargetTypeIcon;
		public Text TargetTypeText;
		public Text Costs;
		public bool DisplayCostsName;
		/// <summary>
		/// Required: the action list provider is built from this config without a null check.
		/// </summary>
		public ListConfig SkillActionsConfig;
		public ListConfig EquipmentTypes;
		public Transform SocketInfo;

		private ListProvider<ISkillAction, SkillActionViewModel> _skillActionsProvider;
		private ListProvider<EquipmentType, EquipmentTypeViewModel> _equipmentTypesProvider;
		/// <summary>
		/// Zero or less means every action is listed; a positive value keeps only that many from
		/// the front.
		/// </summary>
		private int _maxActions = 0;

		/// <summary>
		/// Call again with a new skill to reuse the same panel; the providers keep their existing
		/// instances.
		/// </summary>
		public void SetData(ICombatSkill skill, int maxActions = 0) {
			Skill = skill;
			_maxActions = maxActions;
			Refresh();
		}

		private void Refresh() {
			if (Skill == null) {
				gameObject.SetActive(false);

			} else {
				gameObject.SetActive(true);
				// Skills whose product template is in the combatItem category are treated as
				// having no equipment, even if they list valid equipment types.
				var noEquipment = Skill.ProductTemplate != null && Skill.ProductTemplate.Categories.Contains(ProductCategory.combatItem);

				if (Name != null) {
					Name.text = Skill.GetTranslatedName();
				}

				if (Icon != null) {
					Icon.sprite = IconUtils.GetIcon(Skill.GetIcon());
				}

				if (Costs != null) {
					if (!DisplayCostsName) {
						// Without the name, only the number is shown, for example Costs 3 gives
						// "3".
						Costs.text = "" + Skill.Costs;

					} else {
						Costs.text = Loca.Get("energy_costs") + " " + Skill.Costs;
					}
				}

				if (_skillActionsProvider == null) {
					_skillActionsProvider = new ListProvider<ISkillAction, SkillActionViewModel>(SkillActionsConfig) {
						UpdateDelegate = UpdateSkillAction,
					};
				}

				// Take keeps the first actions in order, for example five actions with _maxActions
				// 2 shows only the first two.
				_skillActionsProvider.UpdateData(_maxActions > 0 ? Skill.Actions.Take(_maxActions) : Skill.Actions);

				if (EquipmentTypes != null) {
					if (_equipmentTypesProvider == null) {
						_equipmentTypesProvider = new ListProvider<EquipmentType, EquipmentTypeViewModel>(EquipmentTypes) {
							UpdateDelegate = UpdateEquipmentType
						};
					}
					if (Skill.ValidEquipmentTypes != null && !noEquipment) {
						_equipmentTypesProvider.UpdateData(Skill.ValidEquipmentTypes);
						if (SocketInfo != null) {
							SocketInfo.gameObject.SetActive(true);
						}
					} else {
						// Passing an empty sequence, rather than skipping the update, clears rows
						// left over from a previously shown skill.
						_equipmentTypesProvider.UpdateData(Enumerable.Empty<EquipmentType>());
						if (SocketInfo != null) {
							SocketInfo.gameObject.SetActive(false);
						}
					}
				}
				if (TargetTypeIcon != null) {
					// Every target type other than SingleTarget gets the area icon.
					TargetTypeIcon.sprite = Skill.TargetType == TargetType.SingleTarget ? IconUtils.GetIcon("single_target") : IconUtils.GetIcon("aoe");
				}
				if (TargetTypeText != null) {
					// The localisation key is built from the lower-cased enum name, for example
					// SingleTarget gives "target_type_singletarget".
					TargetTypeText.text = Loca.Get("target_type_" + Skill.TargetType.ToString().ToLower());
				}
			}
		}

		/// <summary>
		/// Assigning Action makes the child view model refresh itself.
		/// </summary>
		void UpdateSkillAction(SkillActionViewModel comp, ISkillAction data) {
			comp.Action = data;
		}

		void UpdateEquipmentType(EquipmentTypeViewModel comp, EquipmentType data) {
			comp.SetData(data);
		}
	}

}
