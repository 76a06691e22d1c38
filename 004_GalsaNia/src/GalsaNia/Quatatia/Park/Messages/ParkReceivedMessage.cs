/*
 * Published by BaseParkManager after handing the fetched park to HandleCompletePark.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	public class ParkReceivedMessage : ParkMessage {

		public ParkReceivedMessage(object sender, IPark park) : base(sender, park) {
		}
	}
}
