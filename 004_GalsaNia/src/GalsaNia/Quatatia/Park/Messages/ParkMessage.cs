/*
 * Base message carrying a park, set only by its constructor; ParkReceivedMessage derives from it.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	public class ParkMessage : MessageBase {

		public ParkMessage(object sender, IPark park) : base(sender) {
			Park = park;
		}
		
		public IPark Park {
			get;
			private set;
		}
	}
}
