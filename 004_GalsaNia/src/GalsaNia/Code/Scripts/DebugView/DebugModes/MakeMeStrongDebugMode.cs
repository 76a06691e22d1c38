/*
 * Offers quick-play buttons that grant the player XP or money. Each grant goes through a
 * DebugCommand wrapping a grant variation, with the amount typed into one of two text fields that
 * persist across GUI passes. A button parses its field only on the pass it is clicked, and an
 * unparseable entry makes the click do nothing.
 */
using GalsaNia.Quatatia.Modules.Maintenance.Debug;
using GalsaNia.Quatatia.Payment;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class MakeMeStrongDebugMode : AbstractDebugMode
	{
		private string _xpToGrant = "1000";
		private string _moneyToGrant="1000";

		public override string Description
		{
			get { return "Give the player Power"; }
		}

		public override string Name
		{
			get { return "SuperPlayer"; }
		}

		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.QuickPlay; }
		}

		public override int Priority
		{
			get { return 0; }
		}

		public override void PrintScrollViewContent()
		{
			
		}

		public override void PrintStaticContent()
		{

			GUILayout.BeginHorizontal();
			GUILayout.Label("Xp to grant:",LABEL_STYLE);
			_xpToGrant = GUILayout.TextField(_xpToGrant, GUILayout.Width(100), GUILayout.Height(50));
			GUILayout.EndHorizontal();

			float xpValue;

			if (GUILayout.Button("GrantSomeXP", BUTTON_STYLE) && float.TryParse(_xpToGrant, out xpValue))
			{
				DebugCommand command = new DebugCommand(new GrantXPVariation((int)xpValue));
				command.Execute();
			}

			GUILayout.BeginHorizontal();
			GUILayout.Label("Money to grant:", LABEL_STYLE);
			_moneyToGrant = GUILayout.TextField(_moneyToGrant, GUILayout.Width(100), GUILayout.Height(50));
			GUILayout.EndHorizontal();

			float moneyValue;

			// Both money buttons read the same text field and differ only in the Currency they
			// pass. The int cast truncates, so "99.9" grants 99.
			if (GUILayout.Button("Grant as Premium", BUTTON_STYLE) && float.TryParse(_moneyToGrant, out moneyValue))
			{
				DebugCommand command = new DebugCommand(new GrantMoneyVariation((int)moneyValue,Currency.Premium));
				command.Execute();
			}

			

			// TryParse assigns moneyValue again here, so no value carries over from the Premium
			// button.
			if (GUILayout.Button("Grant as Default", BUTTON_STYLE) && float.TryParse(_moneyToGrant, out moneyValue))
			{
				DebugCommand command = new DebugCommand(new GrantMoneyVariation((int)moneyValue, Currency.Default));
				command.Execute();
			}
		}
	}
}
