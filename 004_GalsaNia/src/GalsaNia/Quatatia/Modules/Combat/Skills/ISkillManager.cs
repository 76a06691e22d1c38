/*
 * Skill lookup contract: one skill by string id, all skills, and a base skill.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Combat.Equipment;

namespace GalsaNia.Quatatia.Modules.Combat.Skills
{
	public interface ISkillManager
	{
        ICombatSkill GetSkill(string id);
        IEnumerable<ICombatSkill> GetSkills(); 
        ICombatSkill GetBaseSkill();
	}
}
