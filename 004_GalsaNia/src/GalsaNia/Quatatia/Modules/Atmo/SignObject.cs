/*
 * Shows pins for a sign when the player walks up to it. Setting ID rebuilds both pin configs, so
 * it must happen before any trigger or click callback, because those index _pinConfigs directly.
 * Entering the trigger shows the info pin, and clicking it shows the text pin with the localized
 * text for ID. Leaving the trigger hides both.
 */
using UnityEngine;
using System.Collections.Generic;

using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Pins.Scripts;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Atmo
{
	public class SignObject : PinProvider, IPlayerTriggerHandler
	{
		private enum SignPinConfig
		{
			PinInfo, PinText
		}

		private string _id;

		public string ID
		{
			get { return _id; }
			set
			{
				_id = value;
				InitPins();
			}
		}
		private Dictionary<SignPinConfig, PinConfig> _pinConfigs;

		private void InitPins()
		{
			// The text pin sits 27 units below the info pin, so with GetOffsetY returning 120 it
			// lands at 93. Its initializer sets PinBaseType to Text, and its Data is the localized
			// string for ID at the time of the rebuild.
			_pinConfigs = new Dictionary<SignPinConfig, PinConfig>
			{
				{
					SignPinConfig.PinInfo,
						new PinConfig(
							SignPinConfig.PinInfo.ToString (),
							PinBaseType.Info,
							Mathf.Infinity)
						{
							IconName = "quest",
							OffsetX = (int) GetOffsetX (),
							OffsetY = (int) GetOffsetY (),
							RemoveOnClick = false
						}
				},

				{
					SignPinConfig.PinText,
						new PinConfig(
							SignPinConfig.PinText.ToString (),
							PinBaseType.Info,
							Mathf.Infinity)
						{
							PinBaseType = PinBaseType.Text,
							Data = Loca.Get (ID),
							OffsetX = (int) GetOffsetX(),
							OffsetY = (int)GetOffsetY() - 27,
						}
				},
			};
		}

		public void OnPlayerEnterTrigger()
		{
			ShowPin(_pinConfigs[SignPinConfig.PinInfo]);
		}

		public void OnPlayerExitTrigger()
		{
			HidePin(_pinConfigs[SignPinConfig.PinInfo]);
			HidePin(_pinConfigs[SignPinConfig.PinText]);
		}

		public override void PinClicked(PinConfig config)
		{
			// Pins are matched by name, since each PinConfig was given its enum member's name;
			// only a click on the info pin reveals the text pin.
			if (config.PinType == SignPinConfig.PinInfo.ToString())
			{
				ShowPin(_pinConfigs[SignPinConfig.PinText]);
			}
		}
		public override float GetOffsetX() { return 0f ; }
		public override float GetOffsetY() { return 120f; }
	}
}
