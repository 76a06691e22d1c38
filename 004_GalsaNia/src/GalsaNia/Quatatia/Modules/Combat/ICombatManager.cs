/*
 * Combat manager contract: StartCombat takes an EnemyDataProvider, and CombatActive reports a
 * bool. The current combat GameEntity set can be enumerated, and item and skill use are reported
 * through ItemUsed and SkillUsed.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Combat
{
	public interface ICombatManager
	{
		void StartCombat (EnemyDataProvider encounteredEnemy);
		IEnumerable<GameEntity> GetCurrentCombatEntities();
		bool CombatActive { get; }
		
		void ItemUsed (IUserProduct product);
		void SkillUsed(ICombatSkill skill, ICombatant user);
	}
}
