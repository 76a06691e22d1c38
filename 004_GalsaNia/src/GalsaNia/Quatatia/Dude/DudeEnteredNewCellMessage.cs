using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Dude
{
	/// <summary>
	/// Carries the coordinates of the cell the dude has just entered.
	/// </summary>
	public class DudeEnteredNewCellMessage : MessageBase
	{
		public DudeEnteredNewCellMessage(object sender, int x, int y) : base(sender)
		{
			X = x;
			Y = y;
		}

		public int X
		{
			get;
			private set;
		}

		public int Y
		{
			get;
			private set;
		}
	}
}
