/*
 * Carries a ParkState to subscribers, set once by the constructor.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	using GalsaNia.Quatatia.Park.Simulation;
	

	public class SimTickMessage : MessageBase {

		public SimTickMessage(object sender, ParkState parkState) : base(sender) {
			ParkState = parkState;
		}
		
		public ParkState ParkState {
			get;
			private set;
		}
	}
}
