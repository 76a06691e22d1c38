/*
 * Message naming cells to show as invalid, along with its sender; both values are set once at
 * construction and only read afterward.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;

public class ShowInvalidCellsMessage : IMessage
{
    private readonly object _sender;
    private readonly IEnumerable<Cell> _cells;

    public ShowInvalidCellsMessage(object sender, IEnumerable<Cell> cells)
    {
        _sender = sender;
        // Kept as passed, so a lazy sequence is enumerated only when Cells is read.
        _cells = cells;
    }

    public object Sender
    {
        get
        {
            return _sender;
        }
    }

    public IEnumerable<Cell> Cells
    {
        get
        {
            return _cells;
        }
    }
}
