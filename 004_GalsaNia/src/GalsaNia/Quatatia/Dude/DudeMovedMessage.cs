using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Dude
{
	/// <summary>
	/// Message that is sent globaly when the dude changes its position
	/// </summary>
	class DudeMovedMessage : MessageBase
	{
		/// <summary>
		/// Both cells are read-only after construction, so every handler sees the move exactly as
		/// the sender reported it.
		/// </summary>
		private readonly Cell _oldCell;
		private readonly Cell _newCell;

		/// <summary>
		/// Initializes a new instance of a message.
		/// </summary>
		/// <param name="sender">Sender of this message</param>
		/// <param name="oldCell">Position before the movement</param>
		/// <param name="newCell">Position after the movement</param>
		public DudeMovedMessage(object sender, Cell oldCell, Cell newCell) : base(sender)
		{
			_oldCell = oldCell;
			_newCell = newCell;
		}

		/// <summary>
		/// The dudes position before the movement
		/// </summary>
		public Cell OldCell
		{
			get { return _oldCell;}
		}

		/// <summary>
		/// The dudes position after the movement
		/// </summary>
		public Cell NewCell
		{
			get { return _newCell;}
		}
	}
}
