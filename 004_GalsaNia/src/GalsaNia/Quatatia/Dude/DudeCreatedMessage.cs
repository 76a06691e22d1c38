using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Dude
{
	/// <summary>
	/// Message that is send when a new Dude is been constructed
	/// </summary>
	public class DudeCreatedMessage : MessageBase
	{
		public DudeCreatedMessage(Dude sender) : base(sender)
		{

		}

		/// <summary>
		/// Constructed Dude
		/// </summary>
		public Dude Dude
		{
			// The constructor only accepts a Dude, so this returns that sender.
			get { return Sender as Dude; }
		}
	}
}
