/*
 * Supplies combat data for a combatant that wears equipment, combining the combatant's own data
 * with the items in its equipment slots. Skills and stats both skip empty slots and items whose
 * durability is zero or below, so a broken item adds neither socket skills nor stat bonuses. The
 * animation suffix comes from the carry type of the first right-hand item found in the slots. When
 * the data also implements ICombatantEnergy, the base provider's suffix is used instead.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Combat.AI;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Combat.Entities
{
	public class EquippableCombatantDataProvider : CombatantDataProvider<VOEquippableCombatantData>
	{
		public EquippableCombatantDataProvider(VOEquippableCombatantData data, ISkillManager skillManager, IMessageBus bus, float energy, int maxEnergy) : base(data, skillManager, bus, energy, maxEnergy)
		{
		}

		public override AIStrategy GetAIStrategy()
		{
			return null;
		}

		public override string GetAnimationSuffix()
		{
			// Data carrying energy, such as follower data, skips the equipment lookup and keeps
			// the base suffix.
			if (_data is ICombatantEnergy)
			{
				return base.GetAnimationSuffix();
			}
			// Only the first slot holding a right-hand item counts; any later right-hand items are
			// ignored.
			VOEquipmentSlot vOEquipmentSlot = _data.EquipmentSlots.FirstOrDefault((VOEquipmentSlot e) => e.Item != null && e.Item.ProductTemplate.Categories.Contains(ProductCategory.rightHand));
			if (vOEquipmentSlot != null)
			{
				// Example: a carry type of "x" gives the suffix "_x". With no right-hand item, the
				// suffix falls back to "_melee1H".
				return "_" + vOEquipmentSlot.Item.ProductTemplate.GetExtensionData<IEquipmentTemplate>().CarryType;
			}
			return "_melee1H";
		}

		public override IEnumerable<ICombatSkill> GetSkills()
		{
			// The base attack is yielded first, so even a combatant with no equipment has one
			// skill.
			yield return _skillManager.GetSkill("base_attack");
			foreach (VOEquipmentSlot slot in _data.EquipmentSlots)
			{
				// Empty slots and items with durability of zero or below contribute no socket
				// skills.
				if (slot.Item == null || !(slot.Item.GetExtensionData<IEquipment>().Durability > 0f))
				{
					continue;
				}
				foreach (IEquipmentSocket socket in slot.Item.GetExtensionData<IEquipment>().Sockets)
				{
					// Only socketed items whose template carries combat-skill data yield a skill.
					if (socket.Item != null && socket.Item.ProductTemplate.HasExtensionData<ICombatSkill>())
					{
						yield return socket.Item.ProductTemplate.GetExtensionData<ICombatSkill>();
					}
				}
			}
		}

		public override int GetStat(StatType stat)
		{
			// The own value counts as 0 when the stat is absent. Example: own value 5 plus two
			// intact items giving 3 and 2 returns 10.
			CombatStat combatStat = Data.Stats.FirstOrDefault((CombatStat e) => e.Type == stat);
			int equipmentBonus = _data.EquipmentSlots.Where((VOEquipmentSlot e) => e.Item != null && e.Item.GetExtensionData<IEquipment>().Durability > 0f).SelectMany((VOEquipmentSlot e) => e.Item.GetExtensionData<IEquipment>().Stats).Where((CombatStat s) => s.Type == stat)
				.Sum((CombatStat s) => s.Value);
			return ((combatStat == null) ? 0 : combatStat.Value) + equipmentBonus;
		}
	}
}
