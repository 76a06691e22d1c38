using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Dude
{
	public class DudeDiedMessage : MessageBase
	{
		/// <summary>
		/// Carries nothing but the sender.
		/// </summary>
		public DudeDiedMessage(object sender) : base(sender)
		{
		}
	}
}
