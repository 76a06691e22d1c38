/*
 * Published once every level's LoadLevelMessage has gone out, before navigation setup.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	public class AllLevelsLoadedMessage : MessageBase {

		public AllLevelsLoadedMessage(object sender) : base(sender) {
			
		}
		 
	}
}
