/*
 * Message-bus payload carrying a NavigationNode, which is also passed to MessageBase as the
 * sender; NavigationNode.OnClicked publishes it.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Terrain.Messages {
	class NavigationNodeClickedMessage : MessageBase {
		private readonly NavigationNode _navigationNode;

		public NavigationNodeClickedMessage(NavigationNode navigationNode) : base(navigationNode) { _navigationNode = navigationNode; }

		public NavigationNode NavigationNode { get { return _navigationNode; } }
	}
}
