/*
 * Holds one combat skill as read from server JSON and serves it through ICombatSkill and as a
 * product template extension. The arrays deserialized from JSON are exposed to ICombatSkill as
 * sequences through explicit interface members. UsageType maps the animation to melee, magic or
 * item use. IsValidTarget checks every action and the allowed target sides against the factions of
 * user and target. Icon and display name come from the linked product template when one is set,
 * otherwise from this skill's own data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
namespace GalsaNia.Quatatia.Modules.Combat.Skills {
	public class VOCombatSkill : ICombatSkill, IProductTemplateExtension, IExtensionData {
		/// <summary>
		/// Explicit implementations are marked JsonIgnore so the interface views are not written or
		/// read as extra JSON fields.
		/// </summary>
		[JsonIgnore]
		IEnumerable<TargetSelection> ICombatSkill.ValidTargets { get { return ValidTargets; } }
		[JsonIgnore]
		IEnumerable<ISkillAction> ICombatSkill.Actions { get { return Actions; } }
		[JsonIgnore]
		IEnumerable<EquipmentType> ICombatSkill.ValidEquipmentTypes { get { return ValidEquipmentTypes; } }

		[JsonProperty("_id")]
		public MongoId Id { get; set; }

		[JsonProperty("costs")]
		public int Costs { get; set; }

		[JsonProperty("valid_targets")]
		public TargetSelection[] ValidTargets { get; set; }

		[JsonProperty("target_type")]
		public TargetType TargetType { get; set; }

		[JsonProperty("actions")]
		public ISkillAction[] Actions { get; set; }

		[JsonProperty("product_id")]
		public MongoId ProductId { get; set; }

		[JsonProperty("equipment_types")]
		public EquipmentType[] ValidEquipmentTypes { get; set; }

		[JsonProperty("alternative_icon")]
		public string AlternativeIcon { get; set; }

		/// <summary>
		/// Not part of the JSON; stays null unless other code sets it.
		/// </summary>
		[JsonIgnore]
		public IProductTemplate ProductTemplate { get; set; }

		[JsonProperty("animation")]
		public CombatSkillAnimation Animation { get; set; }

		[JsonProperty("effect")]
		public string Effect { get; set; }

		[JsonIgnore]
		public CombatSkillUsageType UsageType {
			get {
				// Any animation outside the six listed cases, including values added later, counts
				// as item use.
				switch (Animation) {
				case CombatSkillAnimation.MeleeAttack:
				case CombatSkillAnimation.HeavyMeleeAttack:
				case CombatSkillAnimation.AoeMeleeAttack:
					return CombatSkillUsageType.MeleeAttack;
				case CombatSkillAnimation.HealMagic:
				case CombatSkillAnimation.DamageMagic:
				case CombatSkillAnimation.AoeMagicAttack:
					return CombatSkillUsageType.Magic;
				default:
					return CombatSkillUsageType.UseItem;
				}
			}
		}
		/// <summary>
		/// Every action must accept the target first. Then, with both Allies and Enemies allowed,
		/// any target passes; with only Allies, the target must share the user's faction; with only
		/// Enemies, it must be in another faction. Example: only Enemies allowed and user and
		/// target in the same faction returns false.
		/// </summary>
		public bool IsValidTarget(ICombatant user, ICombatant target) {
			if (Actions.Any(e => !e.IsValidTarget(target))) {
				return false;
			}

			if (ValidTargets.Contains(TargetSelection.Allies) && ValidTargets.Contains(TargetSelection.Enemies)) {
				return true;
			}

			if (ValidTargets.Contains(TargetSelection.Allies) && target.Data.Faction == user.Data.Faction) {
				return true;
			}


			if (ValidTargets.Contains(TargetSelection.Enemies) && target.Data.Faction != user.Data.Faction) {
				return true;
			}

			return false;
		}

		public string GetIcon() {
			if (ProductTemplate != null) {
				return ProductTemplate.Skin;
			} else {
				return AlternativeIcon;
			}
		}

		/// <summary>
		/// Without a template the localisation key is built from the id, for example id fireball
		/// gives skill_fireball_name.
		/// </summary>
		public string GetTranslatedName() {
			if (ProductTemplate != null) {
                return ProductTemplate.Translation;
			} else {
				return Loca.Get("skill_" + (string)Id + "_name");
			}
		}
	}



}
