/*
 * Bus message that carries the new camera choice; SettingsManager publishes it whenever
 * UseAlternativeCamera is set.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Settings
{
	public class ChangeCameraAngleMessage : MessageBase
	{
		public ChangeCameraAngleMessage(object sender, bool useAltCamera):base(sender)
		{
			UseAlternativeCamera = useAltCamera;
		}

		public bool UseAlternativeCamera { get; private set;}
	}
}
