namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	public class ParkReceivedMessage : MessageBase {

		/// <summary>
		/// Published after HandleCompletePark has been started, so park data is already set when
		/// handlers run.
		/// </summary>
		public ParkReceivedMessage(object sender, IPark park) : base(sender) {
			Park = park;
		}
		
		public IPark Park {
			get;
			private set;
		}
	}
}
