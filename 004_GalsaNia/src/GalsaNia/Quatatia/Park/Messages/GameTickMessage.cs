/*
 * Carries only its sender; subscribers react to its type alone.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	public class GameTickMessage : MessageBase {
		 
		public GameTickMessage(object sender) : base(sender) {}
	}
}
