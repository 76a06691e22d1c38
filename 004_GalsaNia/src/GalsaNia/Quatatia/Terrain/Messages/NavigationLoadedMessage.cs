/*
 * Message-bus payload that hands receivers an ITerrain instance next to the sender; the reference
 * is stored once and never changes.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Terrain.Messages {
	public class NavigationLoadedMessage : MessageBase {
		private readonly ITerrain _navigationProvider;

		public NavigationLoadedMessage(object sender, ITerrain navigationProvider) : base(sender) { _navigationProvider = navigationProvider; }

		public ITerrain NavigationProvider { get { return _navigationProvider; } }
	}
}
