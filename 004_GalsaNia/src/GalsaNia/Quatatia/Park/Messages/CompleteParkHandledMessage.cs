namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	/// <summary>
	/// Message type with only a sender; nothing in the shown manager publishes it.
	/// </summary>
	public class CompleteParkHandledMessage : MessageBase {

		public CompleteParkHandledMessage(object sender) : base(sender) {
			
		}
		 
	}
}
