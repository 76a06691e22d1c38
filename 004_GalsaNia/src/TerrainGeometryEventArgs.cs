/*
 * Event data carrying the TerrainGeometry that an event refers to.
 */
using System;

public class TerrainGeometryEventArgs : EventArgs
{
    private readonly TerrainGeometry _subject;

    public TerrainGeometryEventArgs(TerrainGeometry subject)
    {
        _subject = subject;
    }

    public TerrainGeometry Subject
    {
        get { return _subject; }
    }
}
