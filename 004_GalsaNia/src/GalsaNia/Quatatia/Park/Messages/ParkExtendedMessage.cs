/*
 * Carries a park and an extension id; both are fixed when the message is constructed.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	using GalsaNia.Quatatia.Modules.Mongo;
	

	public class ParkExtendedMessage : MessageBase {

		public ParkExtendedMessage(object sender, IPark park, MongoId extensionId) : base(sender) {
			Park = park;
			ExtensionId = extensionId;
		}
		
		public IPark Park {
			get;
			private set;
		}
		
		public MongoId ExtensionId {
			get;
			private set;
		}
	}
}
