/*
 * Implements IMessage directly instead of deriving from MessageBase, so it stores its own sender
 * next to the old and new Instance and the IsOwn flag. Its constructor takes the sender third, not
 * first, and all values are set only there.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	

	public class ParkSwitchedMessage : IMessage {

		readonly Instance _old;

		readonly Instance _new;

		readonly object _sender;

		bool _isOwn;

		public ParkSwitchedMessage(Instance old, Instance @new, object sender, bool isOwn) {
			_old = old;
			_new = @new;
			_sender = sender;
			_isOwn = isOwn;
		}

		public Instance Old {
			get { return _old; }
		}

		public Instance New {
			get { return _new; }
		}

		public object Sender {
			get { return _sender; }
		}

		public bool IsOwn {
			get { return _isOwn; }
		}
	}
}
