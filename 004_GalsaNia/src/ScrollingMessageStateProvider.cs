/*
 * Fixed state for a scrolling message tied to a grid cell. The text is the given key as is, and
 * handlers added to Kill are discarded, so it is never raised.
 */
using GalsaNia.Core.Game;
using UnityEngine;

public class ScrollingMessageStateProvider : IScrollingMessageStateProvider
{
    private readonly string _locakey;
    private readonly Cell _cell;

    public ScrollingMessageStateProvider(string locakey, Cell cell)
    {
        _locakey = locakey;
        _cell = cell;
    }

    #region IScrollingMessageStateProvider implementation

    public event System.EventHandler Kill
    {
        add {  }
        remove {  }
    }

    public string Text
    {
        get { return _locakey; }
    }

    public Cell Cell
    {
        get { return _cell; }
    }

    public Vector3 WorldPosition
    {
        // Cell X maps to world x and cell Y to negative z, so cell (3, 5) gives (3, 0, -5).
        get { return new Vector3(_cell.X, 0f, -_cell.Y); }
    }

    #endregion
}
