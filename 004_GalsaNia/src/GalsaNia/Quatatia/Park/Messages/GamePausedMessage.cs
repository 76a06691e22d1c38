/*
 * Carries only its sender; subscribers react to its type alone.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	public class GamePausedMessage : MessageBase {
		public GamePausedMessage(object sender) : base(sender) {}
	}
}
