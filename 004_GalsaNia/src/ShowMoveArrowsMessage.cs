/*
 * Message asking for move arrows on the given cells, with one Direction flag value saying which
 * arrow directions apply; every value is fixed at construction.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;

public class ShowMoveArrowsMessage : IMessage
{
    private readonly object _sender;
    private readonly IEnumerable<Cell> _cells;
    private readonly Direction _directions;

    public ShowMoveArrowsMessage(object sender, IEnumerable<Cell> cells, Direction directions)
    {
        _sender = sender;
        _cells = cells;
        _directions = directions;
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

    public Direction Directions
    {
        get
        {
            return _directions;
        }
    }

    /// <summary>
    /// Each direction has its own bit, so values combine with |: East | North is 1 + 8 = 9, and
    /// None (0) has no bits set.
    /// </summary>
    [Flags]
    public enum Direction
    {
        None = 0,
        East = 1 << 0,
        South = 1 << 1,
        West = 1 << 2,
        North = 1 << 3,
    }
}
