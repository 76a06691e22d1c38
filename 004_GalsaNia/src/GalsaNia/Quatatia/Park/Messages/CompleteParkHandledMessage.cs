namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	/// <summary>
	/// Published by the park manager once a park's levels and objects are in place.
	/// </summary>
	public class CompleteParkHandledMessage : MessageBase {

		public CompleteParkHandledMessage(object sender) : base(sender) {
			
		}
		 
	}
}
