using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Dude
{
	public class DudeRespawnedMessage : MessageBase
	{
		/// <summary>
		/// Tells handlers whether this respawn followed a death.
		/// </summary>
		public DudeRespawnedMessage(object sender, bool died) : base(sender)
		{
			DudeDied = died;
		}

		public bool DudeDied
		{
			get;
			private set;
		}
	}
}
