using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Dude
{
	/// <summary>
	/// The dude is passed apart from the sender, so any object may announce it.
	/// </summary>
	public class DudeDestroyedMessage : MessageBase
	{
		public DudeDestroyedMessage(object sender, Dude dude) : base(sender)
		{
			Dude = dude;
		}

		public Dude Dude
		{
			get;
			private set;
		}
	}
}
