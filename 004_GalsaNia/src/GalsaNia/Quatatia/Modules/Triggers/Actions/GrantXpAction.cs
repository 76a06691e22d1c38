/*
 * A serializable trigger action that grants a fixed XP amount, read from the JSON key amount, and
 * describes itself for the UI with a localized tooltip, the amount as text, the star icon and an
 * empty description. Execute goes straight to the level provider found through ServiceLocator.
 */
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Modules.Triggers.Actions.ToolTip;
using GalsaNia.Quatatia.Modules.ToolTips;
using UnityEngine;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.User.Level;
using Newtonsoft.Json;
using System.ComponentModel;
using Alvario.Modules.Payment;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[Serializable]
	public class GrantXpAction : VOAction, IVisualizableAction, IXpAction
	{		
		public GrantXpAction ()
		{
		}

		[JsonProperty("amount")]
		public int Amount {
			get;
			set;
		}

		[JsonProperty("featured")]
		[DefaultValue(false)]
		[Description("Featured actions receive a special highlight in the UI.")]
		public FeaturedType Featured {
			get;
			set;
		}

		public override void Execute (System.Collections.Generic.Dictionary<GlobalActionParam, object> globalActionParams)
		{
			// Passes Vector3.zero and visualize false, so UserLevelProvider.GrantXp skips the
			// collect effect but still adds the XP, checks for a level-up and publishes XpChanged.
			ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(this.Amount, Vector3.zero, false);
		}

		[JsonIgnore] 
		[Browsable(false)]
		public ActionSortValue SortValue { get{ return ActionSortValue.Xp;} }
		
		public IToolTipConfig GetToolTipConfig(ActionToolTipTrigger trigger) {
			return new ToolTipConfig(Loca.Get("grant_xp_action_title"), Loca.Get("grant_xp_action_text", new string[] {"amount", this.Amount.ToString()}), trigger);
		}
		
		public string GetAmountText() {
			return this.Amount.ToString();
		}

		public Sprite GetIcon() {
			return IconUtils.GetIcon("char_star");
		}

		public string GetDescription() {
			return string.Empty;
		}
		
	}
}
