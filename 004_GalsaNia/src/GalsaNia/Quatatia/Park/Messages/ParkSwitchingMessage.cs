/*
 * Internal, so only this assembly can name or create it; it carries just its sender.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	internal class ParkSwitchingMessage : MessageBase {

		public ParkSwitchingMessage(object sender) : base(sender) {
			
		}
	}
}
