/*
 * Combat skill contract that combines IProductTemplateExtension and IExtensionData. It exposes a
 * MongoId, integer costs, the TargetSelection values, a TargetType, its ISkillAction entries, an
 * animation, effect and icon strings, a usage type, the EquipmentType values and a translated
 * name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Combat.Skills
{
	public interface ICombatSkill : IProductTemplateExtension, IExtensionData
	{
		MongoId Id { get; }
		int Costs { get; }
		IEnumerable<TargetSelection> ValidTargets { get; }
		TargetType TargetType { get; }
		IEnumerable<ISkillAction> Actions { get; }
		/// <summary>
		/// Validity here takes both the user and the target, whereas ISkillAction.IsValidTarget
		/// takes only the target.
		/// </summary>
		bool IsValidTarget (ICombatant user, ICombatant target);
		CombatSkillAnimation Animation { get; }
        string Effect { get; }
        string AlternativeIcon { get; }
        CombatSkillUsageType UsageType { get; }
        string GetIcon();
        IEnumerable<EquipmentType> ValidEquipmentTypes { get; }
        string GetTranslatedName();
    }
}
