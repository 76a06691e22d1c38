/*
 * Grants a fixed amount of one currency when a trigger fires, and also supplies the tooltip, icon
 * and amount text for showing that reward. Execute turns Amount and Currency into a BalanceChange
 * with one nonzero slot. It passes that change to the IBalanceProvider taken from the service
 * locator. The display methods derive localization and icon keys from the lowercased currency
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Alvario.Modules.Payment;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Triggers.Actions.ToolTip;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[Serializable]
	public class GrantBalanceAction : VOAction, IVisualizableAction, IBalanceAction
	{
		[JsonProperty("amount")]
		public int Amount { get; set; }

		[JsonProperty("currency")]
		public Currency Currency { get; set; }
		
		[Description("Featured actions receive a special highlight in the UI.")]
		[DefaultValue(false)]
		[JsonProperty("featured")]
		public FeaturedType Featured { get; set; }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			// Only Default and Premium produce a nonzero delta, so any other Currency value grants
			// nothing. For example, Amount 50 with Currency.Premium gives BalanceChange(0, 50).
			int defaultValue = Currency == Currency.Default ? Amount : 0;
			int premiumValue = Currency == Currency.Premium ? Amount : 0;
			Core.Service.ServiceLocator.Instance.GetService<IBalanceProvider>().UpdateBalance(new BalanceChange(defaultValue, premiumValue));

		}

		[JsonIgnore]
		[System.ComponentModel.Browsable(false)]
		public ActionSortValue SortValue
		{
			get { return ActionSortValue.Balance; }
		}

		public IToolTipConfig GetToolTipConfig(ActionToolTipTrigger trigger)
		{
			// Builds the key from the lowercased enum name, so Premium looks up
			// "currency_premium". The localized name is then inserted into the
			// "balance_action_text" template together with the amount.
			string currency = Loca.Get("currency_" + Currency.ToString().ToLower());
			return new ToolTipConfig(currency, Loca.Get("balance_action_text", "currency", currency, "amount", Amount.ToString()), trigger);
		}

		public string GetAmountText()
		{
			return Amount.ToString();
		}

		public Sprite GetIcon()
		{
			// Uses the same lowercased naming as the tooltip, so Default resolves to
			// "icon_currency_default".
			return IconUtils.GetIcon("icon_currency_" + Currency.ToString().ToLower());
		}

		public string GetDescription()
		{
			return string.Empty;
		}
	}
}
