/*
 * Carries only its sender; subscribers react to its type alone.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	public class GameResumedMessage : MessageBase {
		public GameResumedMessage(object sender) : base(sender) {}
	}
}
