/*
 * Command named "saveSettings" that does no local work in ExecuteCommand and only adds the given
 * settings under the key "settings" to its transfer data; SettingsManager.SaveSettings builds and
 * runs it.
 */
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Settings.Commands
{
	public class SaveSettingsCommand : AbstractCommand
	{
		public override string CommandName 
		{
			get
			{
				return "saveSettings";
			}
		}

		private ISettings _settings;

		public SaveSettingsCommand(ISettings settings)
		{
			_settings = settings;
		}

		protected override void ExecuteCommand ()
		{
		}
		

		protected override void AddTransferData (Dictionary<string, object> data)
		{
			data.Add ("settings", _settings);
		}

	}
}
