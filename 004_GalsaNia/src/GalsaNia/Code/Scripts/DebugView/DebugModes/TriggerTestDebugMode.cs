/*
 * Test panel that turns JSON typed into a text field into a trigger object, shows the trigger
 * serialized back to JSON along with its conditions' progress, and lets the tester register or
 * deregister it. The converted trigger is kept across GUI passes, and the register buttons use it
 * until another conversion replaces it.
 */
using System;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Park;
using UnityEngine;
using static GalsaNia.Core.WebServices.RemoteServices;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class TriggerTestDebugMode : AbstractDebugMode
	{
		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.Test; }
		}
		public TriggerTestDebugMode()
		{
		}
		public override string Description
		{
			get { return "Debugging " + "Triggers by entering the json string"; }
		}
		public override string Name
		{
			get { return  "Trigger Test"; }
		}
		public override int Priority
		{
			get { return 89; }
		}
		private string _triggerString = string.Empty;
		private string _convertedString = string.Empty;
		private VOTrigger _convertedTrigger;
		private bool _showComplete;
		public override void PrintStaticContent()
		{
		}
		public override void PrintScrollViewContent()
		{
			GUILayout.Label("Enter JSON here:", DebugView.LABEL_STYLE);
			_triggerString = GUILayout.TextField(_triggerString, GUILayout.Width(200), GUILayout.Height(200));
			if (GUILayout.Button("Convert", DebugView.BUTTON_STYLE))
			{
				// The old trigger is deregistered before it is replaced, so it does not stay
				// registered once this panel no longer holds it.
				if (_convertedTrigger != null)
				{
					_convertedTrigger.DeRegister();
				}
				_convertedTrigger = Converter.DeserializeObject<VOTrigger>(_triggerString);
			}
			if (_convertedTrigger!= null)
			{
				// The trigger is serialized again on every pass, so the shown text reflects its
				// current state after registration.
				_convertedString = Converter.SerializeObject(_convertedTrigger);
			}
			if (GUILayout.Button(_showComplete ? "Hide complete" : "Show complete"))
			{
				_showComplete = !_showComplete;
			}
			if (_showComplete)
			{
				GUILayout.Label("Converted:", DebugView.LABEL_STYLE);
				GUILayout.Label(_convertedString, GUILayout.Width(200));
			}
			
			if (_convertedTrigger != null)
			{
				GUILayout.Label("Conditions:");
				foreach (VOCondition c in _convertedTrigger.Conditions)
				{
					GUILayout.Label(c.Type +":" + c.GetProgressText(),DebugView.LABEL_STYLE);

				}
			}

			// The button is drawn before the null check, so it stays visible even when no trigger
			// has been converted.
			if (GUILayout.Button("Init Trigger and wait") && _convertedTrigger != null)
			{
				_convertedTrigger.Register();
			}

			if (GUILayout.Button("DeInit Trigger") && _convertedTrigger != null)
			{
				_convertedTrigger.DeRegister();
			}

			if (GUILayout.Button("Test now"))
			{
			}
		}

	}
}
