/*
 * Serializable base for every skill action: it stores which side the action targets and writes its
 * class name as "type". That name is what ISkillActionConverter reads back to recreate the action.
 * Subclasses supply execution, target validity and UI data, and may add backend parameters through
 * AddParams.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Combat.SequencerStates;
using GalsaNia.Quatatia.Modules.Cutscenes;
using GalsaNia.Quatatia.Modules.Villagers.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Combat.Skills.Actions
{
    [Serializable]
	[JsonObject]
    public abstract class VOSkillAction : ISkillAction
    {
        [Description("The target this action will be used on. Targets = The selected targets. User = the user of this skill. UserFaction = all allies of the user of this skill.")]
	    public SkillActionTarget Target { get; set; }

		[JsonProperty("type")]
		[Browsable(false)]
		public string Type
		{
			// Always the runtime class name, e.g. "DealDamageAction"; the empty setter lets JSON
			// deserialization assign the field without effect.
			get { return GetType().Name; }
            set  {}
		}

	    /// <summary>
	    /// Builds a new dictionary on each call and lets subclasses fill it; the base adds no
	    /// entries.
	    /// </summary>
	    public Dictionary<string, object> GetParams()
	    {
	        var dict = new Dictionary<string, object>();
            AddParams(dict);
	        return dict;
	    }

	    protected virtual void AddParams(Dictionary<string, object> backendParams)
	    {
	    }
        
		public abstract void Execute(ICombatant user, IEnumerable<ICombatant> targets, ICombatSkill skill);
	    public abstract bool IsValidTarget(ICombatant target);
	    public abstract SkillActionUIData GetUIData();
	}
}
