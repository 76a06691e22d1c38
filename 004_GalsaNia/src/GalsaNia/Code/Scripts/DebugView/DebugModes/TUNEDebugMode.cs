/*
 * Debug panel that shows the device token and id reported by the TUNE SDK as static labels; it has
 * no scrollable content and takes no input.
 */
using System;
using GalsaNia.Code.Scripts.DebugView;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class TUNEDebugMode : AbstractDebugMode
	{
		private string _energyValue = "1";

		public TUNEDebugMode()
		{
		}

		public override string Description
		{
			get { return "Debugging TUNE plugin"; }
		}

		public override string Name
		{
			get { return "TUNE Debug Mode"; }
		}

		public override int Priority
		{
			get { return 119; }
		}

		public override void PrintScrollViewContent()
		{
		}

		public override void PrintStaticContent()
		{
			// If either SDK call throws, a single notice is drawn instead, so a label drawn before
			// the failure stays above that notice.
			try
			{
				GUILayout.Label("Token: " + TuneSDK.Tune.GetDeviceToken(), DebugView.LABEL_STYLE);
				GUILayout.Label("TuneId: " + TuneSDK.Tune.GetTuneId(), DebugView.LABEL_STYLE);
			}
			catch (Exception)
			{
				GUILayout.Label("TUNE NOT AVAILABLE", DebugView.LABEL_STYLE);
			}
		}
	}
}
