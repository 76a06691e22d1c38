/*
 * Combatant contract, itself an entity module. It exposes its ICombatantData, current energy as a
 * float against an int maximum, an AI strategy, an animation suffix, and damage, heal and
 * energy-heal calls. It also gives per-StatType values, its skills, an icon name and a MongoId.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Scripts.Animations;
using GalsaNia.Quatatia.Modules.Combat.AI;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Combat
{
	public interface ICombatant : IGameEntityModule
    {
		ICombatantData Data { get; }
		float CurrentEnergy { get; }
		int MaxEnergy { get; }

		AIStrategy GetAIStrategy ();

		string GetAnimationSuffix();
        
		void ReceiveDamage(int amount);
		void HealDamage(int heal);
        void HealEnergy(int heal);
        
		bool MayBeAttacked { get; }

		int GetStat(StatType stat);
		IEnumerable<ICombatSkill> GetSkills();

		string IconName { get; }
        MongoId Id { get; }

        /// <summary>
        /// BeginSkillUsage takes the skill, its targets and an Action named OnFinished.
        /// </summary>
        void BeginSkillUsage (ICombatSkill skill, IEnumerable<ICombatant> targets, Action OnFinished);
    }
}
