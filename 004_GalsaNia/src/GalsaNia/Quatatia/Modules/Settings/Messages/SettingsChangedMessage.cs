/*
 * Bus message that carries a settings object; SettingsManager publishes it each time its Settings
 * property is assigned.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Settings.Messages
{
	public class SettingsChangedMessage : MessageBase
	{
		public SettingsChangedMessage(object sender, ISettings settings) : base(sender)
		{
			this.Settings = settings;
		}
		
		public ISettings Settings { get; private set;}
	}
}
